/*
 * Turns a left-mouse event into a world-space hit point by casting a ray from the main camera
 * through the cursor each frame. It exposes the result through static properties and can move a
 * marker object and raise OnHit. The static getters resolve one shared component, finding or
 * creating it on first use.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ClickPoint : MonoBehaviour {
  public enum ButtonEventType {
    Down,
    Press,
    Up
  };

  [Serializable]
  public class ClickPointEvent : UnityEvent<Vector3> {
  }

  public float rayLength = 1000f;
  public LayerMask layerMask;
  public bool ignoreY = true;
  public Transform targetObject;
  public float targetRadius = 0.25f;
  public ButtonEventType eventType = ButtonEventType.Up;
  public ClickPointEvent OnHit;

  protected static ClickPoint _instance;
  protected Ray ray;
  protected RaycastHit hit;
  protected Vector3 _point;
  protected bool _hasHit;
  protected int _layer;
  protected GameObject _go;
  protected Vector3 target;

  protected static ClickPoint instance {
    get {
      if (_instance == null) {
        _instance = FindObjectOfType<ClickPoint>();
      }

      // With no ClickPoint in the scene, a bare GameObject carrying a new one is created.
      if (_instance == null) {
        GameObject go = new GameObject();
        _instance = go.AddComponent<ClickPoint>();
      }

      return _instance;
    }
  }

  public static bool hasHit {
    get {
      return instance._hasHit;
    }
  }

  public static Vector3 point {
    get {
      return instance._point;
    }
  }

  public static int layer {
    get {
      return instance._layer;
    }
  }

  public static GameObject go {
    get {
      return instance._go;
    }
  }
    
  protected bool mustDoIt;
  protected virtual void Update() {
    // A hit lasts one frame only: hasHit is cleared on any frame where the chosen button event did
    // not fire or the ray missed.
    mustDoIt = false;
    switch (eventType) {
      case ButtonEventType.Down:
        mustDoIt = Input.GetMouseButtonDown(0);
        break;
      case ButtonEventType.Press:
        mustDoIt = Input.GetMouseButton(0);
        break;
      case ButtonEventType.Up:
        mustDoIt = Input.GetMouseButtonUp(0);
        break;
    }

    if (mustDoIt) {
      ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      if (Physics.Raycast(ray, out hit, rayLength, layerMask)) {
        // With ignoreY the previous y is kept, so a hit at (3, 2, 5) on a fresh component yields
        // (3, 0, 5).
        if (ignoreY) {
          _point.x = hit.point.x;
          _point.z = hit.point.z;
        } else {
          _point = hit.point;
        }

        _go = hit.collider.gameObject;

        _layer = hit.collider.gameObject.layer;

        _hasHit = true;
      } else {
        _hasHit = false;
      }
    } else {
      _hasHit = false;
    }

    // OnHit fires only when a targetObject is assigned, after the marker has been moved to the
    // point.
    if (_hasHit && targetObject != null) {
      targetObject.transform.position = _point;
      OnHit.Invoke(_point);
    }
  }
}
