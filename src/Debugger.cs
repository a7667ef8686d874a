/*
 * Wraps Unity's console logging, editor pausing and Gizmos drawing behind static calls. The Debug
 * log methods are gated by isDebugging, while LogUI forwards to DebugUIConsole and the Break
 * methods pause the editor whatever the flag says. The draw methods pass straight to Gizmos or
 * GizmosHelper, and the overloads that take a colour set the shared Gizmos.color first.
 */
using UnityEngine;

public static class Debugger {
  #region Debug messages

  /// <summary>
  /// Always false, so Log, LogWarning and LogError print nothing, and Break(message) pauses without
  /// logging.
  /// </summary>
  public static bool isDebugging {
    get {
      return false;
    }
  }

  public static void Log(object message) {
    if (isDebugging) {
      Debug.Log("DEBUGGER :: " + message);
    }
  }

  public static void Log(string message, params object[] args) {
    if (isDebugging) {
      Debug.LogFormat("DEBUGGER :: " + message, args);
    }
  }

  public static void LogUI(object message) {
    // Unlike Log, this path ignores isDebugging and always goes to the on-screen console, which
    // drops the line when it has no instance.
    DebugUIConsole.Log("{0}", message.ToString());
  }

  public static void LogUI(string message, params object[] args) {
    DebugUIConsole.Log(message, args);
  }

  public static void LogWarning(object message) {
    if (isDebugging) {
      Debug.LogWarning(message);
    }
  }

  public static void LogWarning(string message, params object[] args) {
    if (isDebugging) {
      Debug.LogWarningFormat(message, args);
    }
  }

  public static void LogError(object message) {
    if (isDebugging) {
      Debug.LogError(message);
    }
  }

  public static void LogError(string message, params object[] args) {
    if (isDebugging) {
      Debug.LogErrorFormat(message, args);
    }
  }

  public static void Break() {
    Debug.Break();
  }

  public static void Break(object message) {
    Debugger.LogWarning(message);
    Debug.Break();
  }

  public static void Break(string message, params object[] args) {
    Debugger.LogWarning(message, args);
    Debug.Break();
  }

  #endregion

  #region Gizmos

  /// <summary>
  /// Setting this changes Gizmos.color itself, so a colour passed to any overload below stays in
  /// effect for later Gizmos calls until something sets it again.
  /// </summary>
  public static Color color {
    get {
      return Gizmos.color;
    }
    set {
      Gizmos.color = value;
    }
  }

  /// <summary>
  /// Like the other draw methods, this relies on Gizmos, which Unity renders only when called from
  /// OnDrawGizmos or OnDrawGizmosSelected.
  /// </summary>
  public static void DrawLine(Vector3 from, Vector3 to) {
    Gizmos.DrawLine(from, to);
  }

  public static void DrawLine(Vector3 from, Vector3 to, Color color) {
    Debugger.color = color;
    Gizmos.DrawLine(from, to);
  }

  public static void DrawWireSphere(Vector3 center, float radius) {
    Gizmos.DrawWireSphere(center, radius);
  }

  public static void DrawWireSphere(Vector3 center, float radius, Color color) {
    Debugger.color = color;
    Gizmos.DrawWireSphere(center, radius);
  }

  public static void DrawSphere(Vector3 center, float radius, Color color) {
    Debugger.color = color;
    Gizmos.DrawSphere(center, radius);
  }

  public static void DrawWireCube(Vector3 center, Vector3 size, Quaternion rotation) {
    // A unit cube is drawn under a matrix that translates, rotates and scales it; that matrix is
    // composed onto the current Gizmos.matrix, which is then restored. A size of (2, 1, 4) gives a
    // 2 by 1 by 4 box around center, turned by rotation.
    Matrix4x4 cubeTransform = Matrix4x4.TRS(center, rotation, size);
    Matrix4x4 oldGizmosMatrix = Gizmos.matrix;
    Gizmos.matrix *= cubeTransform;
    Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
    Gizmos.matrix = oldGizmosMatrix;
  }

  public static void DrawWireCube(Vector3 center, Vector3 size, Quaternion rotation, Color color) {
    Debugger.color = color;
    Debugger.DrawWireCube(center, size, rotation);
  }

  public static void DrawCircle(Vector3 center, float radius) {
    GizmosHelper.DrawCircle(center, radius);
  }

  public static void DrawCircle(Vector3 center, float radius, Color color) {
    Debugger.color = color;
    GizmosHelper.DrawCircle(center, radius);
  }

  public static void DrawCircle(Vector3 center, Vector3 normal, float radius) {
    GizmosHelper.DrawCircle(center, normal, radius);
  }

  public static void DrawLabel(Vector3 position, string text) {
    GizmosHelper.DrawLabel(position, text);
  }

  public static void DrawLabel(Vector3 position, string text, Color color) {
    Debugger.color = color;
    GizmosHelper.DrawLabel(position, text);
  }

  public static void DrawArrowCap(Vector3 position, Vector3 direction, float capSize) {
    GizmosHelper.DrawArrowCap(position, direction, capSize);
  }

  public static void DrawArrowCap(Vector3 position, Vector3 direction, float capSize, Color color) {
    Debugger.color = color;
    GizmosHelper.DrawArrowCap(position, direction, capSize);
  }

  public static void DrawWireArc(Vector3 center, Vector3 from, float angle, float radius) {
    GizmosHelper.DrawArc(center, from, angle, radius, true);
  }

  public static void DrawWireArc(Vector3 center, Vector3 from, float angle, float radius, Color color) {
    Debugger.color = color;
    GizmosHelper.DrawArc(center, from, angle, radius, true);
  }

  #endregion
}
