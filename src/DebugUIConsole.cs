/*
 * Collects lines from static Log calls into a StringBuilder on the singleton and shows them in the
 * attached Text once per frame.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DebugUIConsole : MonoBehaviourSingleton<DebugUIConsole> {
  protected Text text;

  StringBuilder sb;

  protected virtual void Awake() {
    text = GetComponent<Text>();
  }

  void Update() {
    Draw();
  }

  void Draw() {
    if (text == null) {
      return;
    }

    if (sb == null) {
      sb = new StringBuilder(string.Empty);
    }

    text.text = sb.ToString();

    // Swapping in a new builder after display means the Text shows only lines logged since the
    // previous Update.
    sb = new StringBuilder(string.Empty);
  }

  public static void Log(object message) {
    DebugUIConsole.Log("{0}", message);
  }

  public static void Log(string message, params object[] args) {
    if (DebugUIConsole.instance == null) {
      return;
    }

    if (DebugUIConsole.instance.sb == null) {
      DebugUIConsole.instance.sb = new StringBuilder(string.Empty);
    }

    if (args.Length > 0) {
      DebugUIConsole.instance.sb.AppendLine(string.Format(message, args));  
    } else {
      DebugUIConsole.instance.sb.AppendLine(message);
    }
  }
}
