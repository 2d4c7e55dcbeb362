using System;

[Serializable]
public class SaveGameHeader : ISaveGameHeader
{
    public SaveGameHeader()
    {

    }

    public SaveGameHeader(string identifier, ISaveGameHeader header) : this(identifier, header.Name, header.GameName, header.User, header.Version, header.Description, header.TimeCreated)
    {

    }

    public SaveGameHeader(string identifier, string name, string gameName, string user, string version, string description) : this(identifier, name, gameName, user, version, description, DateTime.Now)
    {

    }

    public SaveGameHeader(string identifier, string name, string gameName, string user, string version, string description, DateTime timeCreated)
    {
        Identifier = identifier;
        Name = name;
        GameName = gameName;
        User = user;
        Version = version;
        Description = description;
        TimeCreated = timeCreated;
    }

    public string Identifier
    {
        get;
        set;
    }

    // Name of the save
    public string Name
    {
        get;
        set;
    }

    public string GameName
    {
        get;
        set;
    }

    // Player who made the save
    public string User
    {
        get;
        set;
    }

    // Version of the save game. Adds compatibility in case the code changes in the future.
    public string Version
    {
        get;
        set;
    }

    // Player generated description of the save game.
    public string Description
    {
        get;
        set;
    }

    // Time the save game was created.
    public DateTime TimeCreated
    {
        get;
        set;
    }

    public override string ToString()
    {
        return string.Format("{0} - {1} ({2})", Identifier, Name, TimeCreated.ToString("d MMM yyyy HH:mm"));
    }
}
