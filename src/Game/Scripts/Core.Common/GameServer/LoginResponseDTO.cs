/*
 * Serializable holder for the fields of a login response, read by field name.
 */
using System;

[Serializable]
public class LoginResponseDTO
{
    public string id;
    public string token;
    public string session;
    public string[] ab;
    public string reason;
}
