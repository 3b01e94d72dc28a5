using System;
using UnityEngine;

/// <summary>
/// An achievement source: its state, and ReceivedData raised when that state changes.
/// </summary>
public interface IAchievement
{
    event EventHandler<ReceivedDataEventArgs> ReceivedData;

    string GetID();
    string GetName();
    Sprite GetSprite();
    bool IsOpen();
    float GetOpenPercents();
}
