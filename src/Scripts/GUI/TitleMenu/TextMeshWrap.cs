using System.Text;
using UnityEngine;

// Shows `text` on the TextMesh of its object, broken into lines of at most lineLength characters (at spaces, where it can).
[RequireComponent(typeof(TextMesh))]
public class TextMeshWrap : MonoBehaviour
{
	public string text;
	public int lineLength = 40;

	string shownText;

	void LateUpdate()
	{
		if (text != shownText)
		{
			shownText = text;
			GetComponent<TextMesh>().text = Wrap(text);
		}
	}

	string Wrap(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return string.Empty;
		}

		var result = new StringBuilder();
		string[] paragraphs = value.Split('\n');
		for (int p = 0; p < paragraphs.Length; ++p)
		{
			if (p > 0)
			{
				result.Append('\n');
			}

			int lineSize = 0;
			foreach (string word in paragraphs[p].Split(' '))
			{
				if (lineSize > 0 && lineSize + 1 + word.Length > lineLength)
				{
					result.Append('\n');
					lineSize = 0;
				}
				else if (lineSize > 0)
				{
					result.Append(' ');
					lineSize++;
				}
				result.Append(word);
				lineSize += word.Length;
			}
		}
		return result.ToString();
	}
}
