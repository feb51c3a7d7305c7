/*
 * Wraps UnityEngine.Debug in a global static class of the same name, so every call is gated by the
 * disableLogging switch and a numeric logLevel. Info needs level 3 or more, warnings need 2 or
 * more, and errors and exceptions need anything above 0, while Assert and Break act only above 3.
 * Info and warning text longer than MAX_LENGTH is sent in chunks, and errors get a stack trace
 * appended.
 */
using System;
using UnityEngine;
using System.Diagnostics;

public static class Debug {
  public static bool DrawLines = false;

  /// <summary>
  /// Defaults to true, so nothing is logged until this is cleared.
  /// </summary>
  public static bool disableLogging = true;

  public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }

  public static int logLevel = 10;

  public static void Log(string message) {

    if (disableLogging || logLevel < 3){
      return;
    }
    // Splits by recursion: a 2500-character message goes out as chunks of 1000, 1000 and 500
    // characters, each with its own prefix.
    if(message.Length > MAX_LENGTH){
      UnityEngine.Debug.Log("LOG_INFO " + message.Substring(0,MAX_LENGTH));
      Log(message.Substring(MAX_LENGTH));
    }else{
      UnityEngine.Debug.Log("LOG_INFO " + message);
    }
  }

  public static void Log(string message, UnityEngine.Object context) {
    if (disableLogging || logLevel < 3){
      return;
    }
    // Only a message within MAX_LENGTH is logged with the context object; every chunk of a longer
    // one is logged without it.
    if(message.Length > MAX_LENGTH){
      UnityEngine.Debug.Log("LOG_INFO " + message.Substring(0,MAX_LENGTH));
      Log(message.Substring(MAX_LENGTH));
    }else{
      UnityEngine.Debug.Log("LOG_INFO " + message, context);
    }
  }

  public static void LogError(string message, int depth = 0) {
    if (disableLogging || logLevel == 0){
      return;
    }
    // Only a depth of 0 appends a trace; one frame is skipped so the trace starts at the caller of
    // LogError, and it includes file and line info.
    if(depth == 0){
      StackTrace trace = new StackTrace(1,true);
      message = message + "\n" + trace.ToString();
    }

    message = "LOG_ERROR " + message;

    UnityEngine.Debug.LogError(message);
  }

  public static void LogError(string message, UnityEngine.Object context, int depth = 0) {
    if (disableLogging || logLevel == 0){
      return;
    }
    if(depth == 0){
      StackTrace trace = new StackTrace(1,true);
      message = message + "\n" + trace.ToString();
    }
    
    message = "LOG_ERROR " + message;
    
    UnityEngine.Debug.LogError(message, context);
  }

  public static void LogWarning(string message) {
    if (disableLogging || logLevel < 2){
      return;
    }
    if(message.Length > MAX_LENGTH){
      UnityEngine.Debug.LogWarning("LOG_WARNING " + message.Substring(0,MAX_LENGTH));
      LogWarning(message.Substring(MAX_LENGTH));
    }else{
      UnityEngine.Debug.LogWarning("LOG_WARNING " + message);
    }
  }

  public static void LogWarning(string message, UnityEngine.Object context) {
    if (disableLogging || logLevel < 2){
      return;
    }
    if(message.Length > MAX_LENGTH){
      UnityEngine.Debug.LogWarning("LOG_WARNING " + message.Substring(0,MAX_LENGTH));
      LogWarning(message.Substring(MAX_LENGTH));
    }else{
      UnityEngine.Debug.LogWarning("LOG_WARNING " + message, context);
    }
  }

  /// <summary>
  /// Drawing depends only on DrawLines, not on logLevel or disableLogging.
  /// </summary>
  public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.0F, bool depthTest = true) {
    if (DrawLines) {
      UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }
  }
  public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0.0F, bool depthTest = true) {
    if (DrawLines) {
      UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }
  }

  /// <summary>
  /// The check runs only when logLevel is above 3, and a false condition then throws a bare
  /// System.Exception with no message.
  /// </summary>
  public static void Assert(bool condition) {
    if (logLevel > 3) {
      if (condition == false) {
        throw new System.Exception();
      }
    }
  }

  public static void Break() {
    if (logLevel > 3) {
      UnityEngine.Debug.Break();
    }
  }

  /// <summary>
  /// Exceptions are neither chunked nor prefixed.
  /// </summary>
  public static void LogException(System.Exception exception) {
    if (!disableLogging && logLevel != 0) {
      UnityEngine.Debug.LogException(exception);
    }
  }
  
  /// <summary>
  /// Chunk size, in characters, used by the info and warning methods.
  /// </summary>
  static int MAX_LENGTH = 1000;
}
