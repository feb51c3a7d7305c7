// The start: does the engine's part for one label. Arguments: text, font size, optional second font size.
using UnityEngine;

var label = new GameObject("label").AddComponent<UILabel>();
label.text = args[0];
label.fontSize = int.Parse(args[1]);
label.gameObject.AddComponent<EmojiLabel>();
Debug.disableLogging = false;
Show();
if (args.Length > 2) {
  label.fontSize = int.Parse(args[2]);
  Show();
}

void Show() {
  for (int i = 0; i < 3; i++) {
    Engine.PlayFrame();
  }
  Debug.Log(label.text);
  foreach (var child in label.transform.children) {
    var sprite = child.GetComponent<UISprite>();
    Debug.Log(sprite.spriteName + " (" + child.localPosition.x + ", " + child.localPosition.y + ") " + sprite.width + " x " + sprite.height);
  }
}
