// Stand-in for Unity's UnityEngine.Gizmos, GUI, GUIUtility and TextEditor: nothing is drawn and no GUI input arrives; TextEditor copies to the clipboard string that GUIUtility holds.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public static class GUI
	{
		/// <summary>Draws nothing and is never clicked: always false.</summary>
		public static bool Button(Rect position, string text)
		{
			return false;
		}
	}

	public static class GUIUtility
	{
		/// <summary>The system clipboard's text.</summary>
		public static string systemCopyBuffer { get; set; } = string.Empty;
	}

	public class TextEditor
	{
		bool m_AllSelected;

		public string text = string.Empty;

		/// <summary>Gaining focus selects all the text.</summary>
		public void OnFocus()
		{
			m_AllSelected = true;
		}

		/// <summary>Puts the selected text on the clipboard; with nothing selected, nothing is copied.</summary>
		public void Copy()
		{
			if (m_AllSelected && !string.IsNullOrEmpty(text)) GUIUtility.systemCopyBuffer = text;
		}
	}
}
