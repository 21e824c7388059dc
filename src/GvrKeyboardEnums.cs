/// <summary>
/// Represents the input mode of the keyboard.
/// </summary>
public enum GvrKeyboardInputMode {
  /// <summary>A default keyboard with alphabetical, numeric and special characters.</summary>
  DEFAULT = 0,

  /// <summary>A numeric keypad with numbers and a minimal amount of symbols.</summary>
  NUMERIC = 1,
}


/// <summary>
/// Represents the error codes for possible error states of the keyboard.
/// A detected error state will cause the keyboard to close.
/// </summary>
public enum GvrKeyboardError {
  /// <summary>
  /// Values are explicit integers, so reordering members keeps each code's number. Any of these
  /// errors closes the keyboard.
  /// </summary>
  UNKNOWN = 0,
  SERVICE_NOT_CONNECTED = 1,
  NO_LOCALES_FOUND = 2,
  SDK_LOAD_FAILED = 3,
}
