/*
 * Event data carrying one achievement, fixed at construction.
 */
using UnityEngine;


public class ReceivedDataEventArgs : System.EventArgs
{
    public ReceivedDataEventArgs(IAchievement data)
    {
        Achievement = data;
    }

    public IAchievement Achievement { get; private set; }
}
