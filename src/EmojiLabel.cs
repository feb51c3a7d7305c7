/*
 * Overlays emoji sprites on a sibling UILabel: each '%' followed by a digit becomes a UISprite
 * named "Emoji_" plus that digit, placed where the marker was drawn, and the marker text is
 * replaced by replaceString. Update watches for new text or a new font size and starts a
 * coroutine. After the frame ends, the coroutine destroys the old sprites, reads marker positions
 * from the label's vertex geometry, rewrites the text, then spawns the new sprites. Positions must
 * be read before the rewrite, since they come from the geometry of the marked text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class EmojiLabel : MonoBehaviour
{
	private UILabel m_UILabel;

	private BetterList<string> m_spriteNameList;
	private BetterList<UISprite> m_spriteList;
	/// <summary>
	/// Each entry holds the marker's centre in x and y and its drawn width in z.
	/// </summary>
	private BetterList<Vector3> m_spritePosition;

	public float emojiSizeRatio = 1f;
	public string replaceString = "     ";
	private string m_originalString;
	/// <summary>
	/// The rewritten text, compared with the label's text to tell whether new text arrived.
	/// </summary>
	private string m_preSolveString;
	private float m_preSize;

	//始めに必要な情報を取る
	private void Start()
	{
		m_UILabel = GetComponent<UILabel>();
		m_preSize = m_UILabel.fontSize;
	}

	//ラベル表示がのテキストとサイズが変わったらEmoji変換が行う
	private void Update()
	{
		// Without vertices the label has not built its geometry, so no positions can be read yet.
		if (HasTextData())
		{
			if (UpdateText() || UpdateSize())
			{
				StartCoroutine(StartCreateEmoji());
			}
		}
	}

	//Emojiに必要な情報がもらったどうか
	private bool HasTextData()
	{
		if (m_UILabel.geometry.verts.size == 0)
		{
			return false;
		}
		return true;
	}

	//表示しているテキストとSpriteNameのテキストが変わったどうか
	public bool UpdateText()
	{
		if (m_UILabel == null)
		{
			m_UILabel = GetComponent<UILabel>();
		}
		if (string.IsNullOrEmpty(m_UILabel.text))
		{
			return false;
		}
		if (m_preSolveString != m_UILabel.text)
		{
			return true;
		}
		return false;
	}

	//サイズが変わるどうか
	private bool UpdateSize()
	{
		if (m_preSize != m_UILabel.fontSize)
		{
			// Restoring the marked text lets the coroutine find the markers again at the new size.
			m_UILabel.text = m_originalString;
		}
		if (m_preSize != m_UILabel.fontSize)
		{
			return true;
		}
		return false;
	}

	//始め
	private IEnumerator StartCreateEmoji()
	{
		yield return new WaitForEndOfFrame();
		Initialize ();
		GetEmojiData ();
		RemoveEmojiText ();
		CreateEmoji ();
		m_UILabel.alpha = 1;
	}

	private void Initialize()
	{
		if (m_spriteList != null && m_spriteList.size != 0)
		{
			for (int i = 0; i < m_spriteList.size; i++)
			{
				Destroy (m_spriteList [i].gameObject);
			}
		}
		m_spriteNameList = new BetterList<string> ();
		m_spriteList = new BetterList<UISprite> ();
		m_spritePosition = new BetterList<Vector3> ();
	}

	private void GetEmojiData()
	{
		m_originalString = m_UILabel.text;
		string tmp = m_UILabel.text;
		m_UILabel.Invalidate (false);
		int label_count = 0, line_count = 0;
		int result;
		BetterList<Vector3> geometryVec = m_UILabel.geometry.verts;
		// Each counted character owns four vertices: spaces and '\r' add none, and a newline is
		// counted then cancelled through line_count. For "a %1", the '%' quad starts at vertex 4
		// and the digit quad ends at vertex 11.
		for (int i = 0; i < tmp.Length; i++)
		{
			char character = tmp [i];
			if (character == '%') {
				if (i + 1 < tmp.Length) {
					// Only the single digit after '%' is used, so "%12" yields Emoji_1 followed by
					// a literal 2.
					if (int.TryParse (tmp [i + 1].ToString (), out result)) {
						Vector3 vec1 = geometryVec.buffer [(label_count + line_count) * 4 + 0];
						Vector3 vec2 = geometryVec.buffer [(label_count + line_count) * 4 + 1];
						Vector3 vec4 = geometryVec.buffer [(label_count + line_count + 1) * 4 + 3];

						float posX = (vec1.x + vec4.x) / 2;
						float posY = (vec1.y + vec2.y) / 2;
						float width = vec4.x - vec1.x;
						m_spritePosition.Add (new Vector3 (posX, posY, width));
						m_spriteNameList.Add("Emoji_" + result.ToString()); 
						}
				}
			}
			if (character == '\n') {
				line_count--;
			}
			if (character != ' ' && character != '\r') {
				label_count++;
			}
		}
	}

	private void RemoveEmojiText()
	{
		string str = m_UILabel.text;
		for (int i = 0; i < str.Length; i++)
		{
			int result;
			char character = str[i];
			if (character == '%') {
				if (i + 1 < str.Length) {
					if (int.TryParse (str[i + 1].ToString (), out result)) {
						str = str.Remove (i, 2);
						str = str.Insert (i, replaceString);
						// Moves i to the last inserted character so the loop resumes just after
						// the replacement.
						i = i + replaceString.Length - 1;
					}
				}
			}
		}
		m_UILabel.text = str;
		// Storing the rewritten text keeps UpdateText from firing again on it.
		m_preSolveString = m_UILabel.text;
	}

	//顔文字
	private void CreateEmoji()
	{
		if (m_spritePosition == null || m_spritePosition.size == 0)
		{
			return;
		}
		float emojiWidth = 0, emojiHeight = 0;

		for (int i = 0; i < m_spritePosition.size; i++)
		{
			UISprite emojiObj = ((GameObject)Instantiate (Resources.Load ("EmojiSprite"))).GetComponent<UISprite>();
			emojiObj.transform.SetParent (transform, false);
			emojiObj.spriteName = m_spriteNameList[i];		// 顔文字を設定
			emojiObj.MakePixelPerfect ();
			emojiObj.depth = m_UILabel.depth;
			// A 20-unit marker with emojiSizeRatio 1 and name "Emoji_1" gives width 28; a 64×32
			// pixel-perfect sprite then gets height 14, keeping its aspect.
			emojiWidth = m_spritePosition [i].z * emojiSizeRatio * GetEmojiRatio(m_spriteNameList[i]);
			emojiHeight = (float)emojiObj.height / emojiObj.width * emojiWidth;
			// Subtracting half of each size centres the sprite on the marker.
			emojiObj.SetRect (m_spritePosition [i].x - emojiWidth / 2, m_spritePosition [i].y - emojiHeight / 2, emojiWidth, emojiHeight);
			m_spriteList.Add (emojiObj);
		}
		// Recording the size here lets UpdateSize detect the next change.
		m_preSize = m_UILabel.fontSize;
	}

	private float GetEmojiRatio(string spriteName){
		
		// Any name containing "1" is enlarged by 1.4; among single digits that is only Emoji_1.
		if (spriteName.Contains ("1")) {
			return 1.4f;
		}
		return 1f;
	}
}
