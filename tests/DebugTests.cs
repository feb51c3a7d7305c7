/*
 * Tests the Debug logger by sending Console output and error into two StringWriters and comparing
 * the lines each call leaves there. The static switches set here (disableLogging, logLevel and
 * DrawLines) keep their values between calls, so each test sets the ones it relies on before
 * asserting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugTests {
  StringWriter output = new StringWriter(), errors = new StringWriter();

  public DebugTests() {
    Console.SetOut(output);
    Console.SetError(errors);
  }

  /// <summary>
  /// Splits on '\n' with empty entries dropped, then clears the writer, so the next call sees only
  /// what was written after this one.
  /// </summary>
  static string[] Lines(StringWriter writer) {
    var lines = writer.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    writer.GetStringBuilder().Clear();
    return lines;
  }

  [Fact]
  public void LoggingFollowsLevelsSplitsLongMessagesAndTracesErrors() {
    Debug.disableLogging = false;
    foreach (var level in new[] { 0, 1, 2, 3 }) {
      Debug.logLevel = level;
      Debug.Log("info " + level);
      Debug.LogWarning("warning " + level, new UnityEngine.Object { name = "context" });
      Debug.LogError("error " + level, 1);
    }
    // Over levels 0 to 3, errors appear from level 1, warnings from level 2 and info only at level
    // 3. Level 0 prints nothing, and errors go to the error stream.
    Assert.Equal(new[] { "LOG_WARNING warning 2 context", "LOG_INFO info 3", "LOG_WARNING warning 3 context" }, Lines(output));
    Assert.Equal(new[] { "LOG_ERROR error 1", "LOG_ERROR error 2", "LOG_ERROR error 3" }, Lines(errors));

    Debug.Log(new string('x', 2500));
    // A 2500-character message comes out as 1000, 1000 and 500 characters, each with its own
    // prefix.
    Assert.Equal(new[] { 1000, 1000, 500 }.Select(n => "LOG_INFO " + new string('x', n)), Lines(output));

    Debug.LogError("traced");
    var trace = Lines(errors);
    Assert.Equal("LOG_ERROR traced", trace[0]);
    // A stack trace that names this test method follows the error line.
    Assert.Contains(trace, line => line.Contains(nameof(LoggingFollowsLevelsSplitsLongMessagesAndTracesErrors)));

    Debug.disableLogging = true;
    Debug.Log("info");
    Debug.LogWarning("warning");
    Debug.LogError("error");
    Assert.Empty(Lines(output));
    Assert.Empty(Lines(errors));
  }

  [Fact]
  public void DebugLinesAssertBreakAndExceptionsFollowTheirSwitches() {
    var start = new Vector3(1, 2, 3);
    var end = new Vector3(4, 5, 6);
    Debug.DrawLines = false;
    Debug.DrawLine(start, end);
    Debug.DrawRay(start, end);
    Assert.Empty(Lines(output));
    Debug.DrawLines = true;
    Debug.DrawLine(start, end);
    Debug.DrawRay(start, end);
    Assert.Equal(new[] { "DrawLine (1, 2, 3) (4, 5, 6)", "DrawRay (1, 2, 3) (4, 5, 6)" }, Lines(output));

    Debug.logLevel = 3;
    Debug.Assert(false);
    Debug.Break();
    // At level 3, a failed Assert and Break print nothing; at level 4, a failed Assert throws and
    // Break prints.
    Assert.Empty(Lines(output));
    Debug.logLevel = 4;
    Debug.Assert(true);
    Assert.Throws<Exception>(() => Debug.Assert(false));
    Debug.Break();
    Assert.Equal(new[] { "Break: the game is paused" }, Lines(output));

    Debug.disableLogging = true;
    Debug.LogException(new InvalidOperationException("disabled"));
    Debug.disableLogging = false;
    Debug.logLevel = 0;
    Debug.LogException(new InvalidOperationException("level 0"));
    Assert.Empty(Lines(errors));
    Debug.logLevel = 1;
    Debug.LogException(new InvalidOperationException("level 1"));
    Assert.Equal(new[] { "System.InvalidOperationException: level 1" }, Lines(errors));
  }
}
