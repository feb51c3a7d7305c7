/*
 * Tests EmojiLabel by building a label with it, playing three frames and reading each child
 * sprite's name, local position and size.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EmojiLabelTests {
  static UILabel NewLabel(string text, int fontSize) {
    var label = new GameObject("label").AddComponent<UILabel>();
    label.text = text;
    label.fontSize = fontSize;
    label.gameObject.AddComponent<EmojiLabel>();
    return label;
  }

  static string[] PlayAndDescribe(UILabel label) {
    for (int i = 0; i < 3; i++) {
      Engine.PlayFrame();
    }
    return label.transform.children.Select(child => {
      var sprite = child.GetComponent<UISprite>();
      return sprite.spriteName + " " + child.localPosition + " " + sprite.width + "x" + sprite.height;
    }).ToArray();
  }

  [Fact]
  public void CodesBecomeSpritesOverTheirPlaces() {
    // At font size 20 the cells are 10 wide and 20 high. So Emoji_2 at (10, -30), sized 20 x 20,
    // covers x 0 to 20 and y -20 to -40, the first two cells of the second line; '%x' stays as
    // text.
    var label = NewLabel("a %1 %x\n%2b%3", 20);
    Assert.Equal(new[] { "Emoji_1 (30, -10, 0) 28x28", "Emoji_2 (10, -30, 0) 20x20", "Emoji_3 (40, -30, 0) 20x20" }, PlayAndDescribe(label));
    Assert.Equal("a       %x\n     b     ", label.text);
  }

  [Fact]
  public void NewFontSizeOrTextRebuildsTheSprites() {
    var label = NewLabel("%2 ok", 20);
    Assert.Equal(new[] { "Emoji_2 (10, -10, 0) 20x20" }, PlayAndDescribe(label));
    var old = label.transform.children.ToList();

    label.fontSize = 40;
    Assert.Equal(new[] { "Emoji_2 (20, -20, 0) 40x40" }, PlayAndDescribe(label));
    // The sprites built for the old size are detached from the label, not reused.
    Assert.All(old, sprite => Assert.Null(sprite.parent));
    old = label.transform.children.ToList();

    label.text = "ok %3";
    Assert.Equal(new[] { "Emoji_3 (80, -20, 0) 40x40" }, PlayAndDescribe(label));
    Assert.Null(old[0].parent);
    Assert.Equal("ok      ", label.text);
  }
}
