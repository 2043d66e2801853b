/// <summary>
/// Callback that is handed a GameServerResponse with its data typed as T.
/// </summary>
public delegate void GameServerDataCallback<T>(GameServerResponse<T> response);
