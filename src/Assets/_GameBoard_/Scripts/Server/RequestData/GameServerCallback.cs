/// <summary>
/// Callback that is handed a non-generic GameServerResponse.
/// </summary>
public delegate void GameServerCallback(GameServerResponse response);
