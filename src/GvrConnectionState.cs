/// <summary>
/// Connection state of the controller.
/// </summary>
public enum GvrConnectionState {
  /// <summary>Error trying to connect.</summary>
  Error = -1,

  /// <summary>Controller is not connected.</summary>
  Disconnected,

  /// <summary>Scanning for controllers.</summary>
  Scanning,

  /// <summary>Connecting controller.</summary>
  Connecting,

  /// <summary>Controller is connected.</summary>
  Connected,
}
