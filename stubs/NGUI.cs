// Replacement for the NGUI members that EmojiLabel calls: a list, a label that lays out its text in
// fixed cells, and a sprite. The emoji art is missing, so every sprite is a blank placeholder.
using System;
using UnityEngine;

public class BetterList<T> {
  public T[] buffer = new T[8];
  public int size;

  public T this[int i] { get { return buffer[i]; } }

  public void Add(T item) {
    if (size == buffer.Length) {
      Array.Resize(ref buffer, size * 2);
    }
    buffer[size++] = item;
  }
}

public class UIGeometry {
  public BetterList<Vector3> verts = new BetterList<Vector3>();
}

public class UIWidget : MonoBehaviour {
  public int depth;
}

public class UILabel : UIWidget {
  public string text = "";
  public int fontSize = 16;
  public float alpha = 1f;
  public UIGeometry geometry = new UIGeometry();
  string mBuilt;

  public void Invalidate(bool includeChildren) {
    mBuilt = null;
  }

  /// <summary>
  /// The panel's fill: from (0, 0), cells fontSize / 2 wide and fontSize high, one quad of
  /// bottom-left, top-left, top-right and bottom-right for each character but space, '\r' and '\n'.
  /// </summary>
  void LateUpdate() {
    string built = fontSize + "\n" + text;
    if (mBuilt == built) {
      return;
    }
    mBuilt = built;
    geometry.verts = new BetterList<Vector3>();
    float x = 0, y = 0, w = fontSize / 2f, h = fontSize;
    foreach (char c in text) {
      if (c == '\n') {
        x = 0;
        y -= h;
        continue;
      }
      if (c == '\r') {
        continue;
      }
      if (c != ' ') {
        geometry.verts.Add(new Vector3(x, y - h, 0));
        geometry.verts.Add(new Vector3(x, y, 0));
        geometry.verts.Add(new Vector3(x + w, y, 0));
        geometry.verts.Add(new Vector3(x + w, y - h, 0));
      }
      x += w;
    }
  }
}

public class UISprite : UIWidget {
  public string spriteName;
  public int width, height;

  public void MakePixelPerfect() {
    width = height = 32;
  }

  public void SetRect(float x, float y, float width, float height) {
    this.width = (int)Math.Round(width);
    this.height = (int)Math.Round(height);
    transform.localPosition = new Vector3(x + width / 2, y + height / 2, 0);
  }
}
