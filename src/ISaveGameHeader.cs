/*
 * Read-only metadata for one save game: identifier, names, user, description, version and creation
 * time.
 */
using System;

public interface ISaveGameHeader
{
    string Identifier { get; }
    string Name { get; }
    string GameName { get; }
    string User { get; }
    string Description { get; }
    string Version { get; }
    DateTime TimeCreated { get; }
}
