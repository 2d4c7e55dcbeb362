/*
 * Pairs a header with the saved data so both are written and read as one object. IsValid requires
 * both to be non-null.
 */
using System;

[Serializable]
public class SaveGame<U> where U : class
{
    public SaveGame()
    {
    }

    public SaveGame(SaveGameHeader header, U data)
    {
        Header = header;
        Data = data;
    }

    public SaveGameHeader Header
    {
        get;
        set;
    }

    public U Data
    {
        get;
        set;
    }

    public bool IsValid()
    {
        return Header != null && Data != default(U);
    }
}
