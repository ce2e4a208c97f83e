/// <summary>
/// Holds a delimited table in memory: the first line becomes a map from header name to column
/// index, and each later line is kept as its raw array of cells. Loading reads a whole file, splits
/// it on newlines and passes the lines to LoadFromStrings; saving writes the header and rows back
/// with the same divider. The typed getters find the column by header name and index into a row, so
/// data must be loaded first.
/// </summary>
public class stgCSVFile
{
    private bool m_bLoaded;
    private System.Collections.Generic.List<string[]> m_DataList = new System.Collections.Generic.List<string[]>();
    private System.Collections.Generic.Dictionary<string, int> m_FieldList = new System.Collections.Generic.Dictionary<string, int>();
    /// <summary>
    /// Each instance copies the static default when it is created, and only the first character of
    /// Divider is ever used for splitting.
    /// </summary>
    private string m_Divider = DefalultDivider;
	public stgCSVFile() {}

    public System.Collections.Generic.List<string[]> DataList
    {
        get {
			return this.m_DataList;
		}
    }

    public string Divider
    {
        get {
			return this.m_Divider;
		}
        set {
			this.m_Divider = value;
		}
    }
	
	public void Clear()
	{
		this.m_DataList.Clear();
		this.m_FieldList.Clear();
		this.m_bLoaded = false;
	}

    public int Count
    {
        get {
			return this.m_DataList.Count;
		}
    }
	
	public void AddFieldString(string szValue)
	{
		// Empty names are skipped and not counted, so "a,,b" maps a to 0 and b to 1, while
		// LoadFromStrings would give b index 2; a repeated name makes Dictionary.Add throw.
		string[] splitString = szValue.Split(this.m_Divider[0]);
		int iField = 0;
		for (int i = 0; i < splitString.Length; i++)
		{
			if (!splitString[i].Equals(string.Empty) && splitString[i] != string.Empty)
            {
			    this.m_FieldList.Add(splitString[i], iField);
			    iField++;
            }
		}
	}
	
	public void AddDataString(string szValue)
	{
		string[] splitString = szValue.Split(this.m_Divider[0]);
		// A line whose first cell is empty, such as a blank line, is dropped.
		if (splitString[0] != string.Empty)
		{
			this.m_DataList.Add(splitString);
		}
	}
	
	public string GetFieldString()
	{
		string szRes = string.Empty;
		foreach (System.Collections.Generic.KeyValuePair<string, int> pair in this.m_FieldList) {
			// Each name here, and each cell in GetDataStringByIndex, is followed by the divider,
			// so a written line ends with a trailing divider, e.g. "a,b,".
			szRes = szRes + pair.Key + this.m_Divider;
		}
		return szRes;
	}
	
	public string GetDataStringByIndex(int iIndex)
	{
		string szRes = string.Empty;
		for (int i = 0; i < this.m_DataList[iIndex].Length; i++)
		{
			szRes = szRes + this.m_DataList[iIndex][i] + this.m_Divider;
		}
		return szRes;
	}
	
	public void LoadFromStrings(string[] szLines)
	{
		int iLine = 0;
		foreach (string szRawLine in szLines)
		{
			// Removing carriage returns lets files with CRLF line endings parse like LF ones.
			string szLine = szRawLine.Replace("\r", string.Empty);
			string[] splitString = szLine.Split(this.m_Divider[0]);
			if (iLine == 0)
			{
				int iField = 0;
				foreach (string szField in splitString)
				{
					// For a repeated header name the first column keeps it, but the index still
					// advances.
					if (!this.m_FieldList.ContainsKey(szField))
					{
						this.m_FieldList.Add(szField, iField);
					}

					iField++;
				}
			}
			else
			{
				if (splitString[0] != string.Empty)
				{
					this.m_DataList.Add(splitString);
				}
			}

			iLine++;
		}
	}
	
	public bool LoadFromCSVFile(string szFileName)
	{
		// Clear must come first because LoadFromStrings only adds to the header map and row list.
		this.Clear();
		System.IO.StreamReader streamReader = new System.IO.StreamReader(szFileName);
		string text = streamReader.ReadToEnd();
		streamReader.Close();
		// A trailing newline leaves an empty last line, which LoadFromStrings drops because its
		// first cell is empty.
		string[] splitString = text.Split("\n"[0]);
		this.LoadFromStrings(splitString);
		this.m_bLoaded = true;
		return true;
	}

	public bool LoadFromCSVFile(string szFileName, System.Text.Encoding encoding)
	{
		this.Clear();
		System.IO.StreamReader streamReader = new System.IO.StreamReader(szFileName, encoding);
		string text = streamReader.ReadToEnd();
		streamReader.Close();
		string[] splitString = text.Split("\n"[0]);
		this.LoadFromStrings(splitString);
		this.m_bLoaded = true;
		return true;
	}
	
	public bool SaveToCSVFile(string szFileName)
	{
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(szFileName, false, System.Text.Encoding.UTF8);
		streamWriter.WriteLine(this.GetFieldString());
		for (int i = 0; i < this.m_DataList.Count; i++)
		{
			streamWriter.WriteLine(this.GetDataStringByIndex(i));
		}
		streamWriter.Close();
		return true;
	}

	public bool SaveToCSVFile(string szFileName, System.Text.Encoding encoding)
	{
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(szFileName, false, encoding);
		streamWriter.WriteLine(this.GetFieldString());
		for (int i = 0; i < this.m_DataList.Count; i++)
		{
			streamWriter.WriteLine(this.GetDataStringByIndex(i));
		}
		streamWriter.Close();
		return true;
	}
	
	public string GetString(string szField, int iIndex)
	{
		int iFieldID = -1;
		if (this.m_FieldList.ContainsKey(szField))
		{
			iFieldID = this.m_FieldList[szField];
			// An unknown field gives an empty string, but a known field past the end of a short
			// row, or a bad row index, throws.
			return this.m_DataList[iIndex][iFieldID];
		}
		return string.Empty;
	}

	/// <summary>
	/// A missing or unparsable value gives 0. Parsing uses the invariant culture.
	/// </summary>
	public float GetFloat(string szField, int iIndex)
	{
		float fRes = 0f;
		float.TryParse(this.GetString(szField, iIndex), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out fRes);
		return fRes;
	}

	public bool GetBool(string szField, int iIndex)
	{
		bool bRes = false;
		// Unlike the int getters, bool.Parse throws on text that is not true or false, including
		// the empty string returned for an unknown field.
		bRes = bool.Parse(this.GetString(szField, iIndex));
		return bRes;
	}
	
	public int GetInt(string szField, int iIndex)
	{
		int iRes = 0;
		// A failed parse leaves 0.
		int.TryParse(this.GetString(szField, iIndex), out iRes);
		return iRes;
	}

	public int GetInt32(string szField, int iIndex)
	{
		int iRes = 0;
		int.TryParse(this.GetString(szField, iIndex), out iRes);
		return iRes;
	}

	public bool Loaded
	{
		get
		{
			return this.m_bLoaded;
		}
	}
    
    public static string DefalultDivider = ",";
}
