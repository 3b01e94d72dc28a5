/*
 * Serializable holder for two integers: a record score and a record egg count.
 */
using System;

[Serializable()]
public class SaveResultsClass
{
    public int RecordScore;
    public int RecordEggs;

}
