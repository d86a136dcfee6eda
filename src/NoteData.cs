/// <summary>
/// One row of the Notes table in korpus.db.
/// </summary>
[System.Serializable]
public class NoteData {
	public int ID;
	public int Act;
	public string Name;
	public string TextColor;
	public string TextFont;
	public string HighlightWord;
	public string HighlightColor;
	public string TextEng;
}
