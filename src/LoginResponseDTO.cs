/*
 * Holds the server's login reply: id, token, reason, session, a tournament list and ab strings.
 */
using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
[Serializable]
public class LoginResponseDTO {
    public string id;
    public string token;
    public string reason;
    public string session;
    public List<M3Tournaments.M3TournamentDTO> m3Tournaments;  
    public string[] ab;
}
