/*
 * Carries a platform name with two integer values, gameversion and version.
 */
using System;

// ReSharper disable once CheckNamespace
[Serializable]
public class ClientVersionsDTO {
    public string platform;
    public int gameversion;
    public int version;
}
