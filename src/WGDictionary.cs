/*
 * Loads newline-separated word lists from Resources and an exclude list from the persistent data
 * folder into one persistent instance, then serves random words through static methods that read
 * that instance, so Awake must run first. Each random pick redraws while the word is excluded, and
 * the length-limited variants redraw again until the length fits.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class WGDictionary : MonoBehaviour
{
	private const string EXCLUDE_FILE = "/exclude.txt";

	private List<string> m_wordList;
	private List<string> m_matchWordList;
	private List<string> m_matchEasyWordList;
	private List<string> m_pluralList;
	private List<string> m_excludeList;

	private static WGDictionary m_instance;

	private void Awake()
	{
		// A second instance destroys its own object so the first stays the one the static methods
		// read.
		if(m_instance)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}

		m_instance = this;

		GameObject.DontDestroyOnLoad(this.gameObject);

		Debug.Log ("WGDictionary Awake");
		LoadDictionaries();
	}


	private void LoadDictionaries()
	{
		TextAsset dictAsset =  (TextAsset)Resources.Load("Dictionary/plural_en", typeof(TextAsset));
		// Carriage returns are stripped first so CRLF files split into bare words; a trailing
		// newline leaves an empty last entry.
		m_pluralList = new List<string>(dictAsset.ToString().Replace( "\r", string.Empty ).Split( '\n' ));

		dictAsset = (TextAsset)Resources.Load("Dictionary/dict_en_final", typeof(TextAsset));
		m_wordList = new List<string>(dictAsset.ToString().Replace( "\r", string.Empty ).Split( '\n' ));

		dictAsset = (TextAsset)Resources.Load("Dictionary/filtered_dict_eng_4_letters", typeof(TextAsset));
		m_matchWordList = new List<string>(dictAsset.ToString().Replace( "\r", string.Empty ).Split( '\n' ));

		dictAsset = (TextAsset)Resources.Load("Dictionary/filtered_dict_eng_4_easy", typeof(TextAsset));
		m_matchEasyWordList = new List<string>(dictAsset.ToString().Replace( "\r", string.Empty ).Split( '\n' ));

		m_excludeList = new List<string>();

		if(!Directory.Exists(Application.persistentDataPath))
		{
		    Directory.CreateDirectory(Application.persistentDataPath);
		}
		// With no exclude file yet, the exclude list stays empty.
		if(File.Exists(Application.persistentDataPath + EXCLUDE_FILE))
        {
            m_excludeList = new List<string>(File.ReadAllLines(Application.persistentDataPath + EXCLUDE_FILE));
        }

		Debug.Log( "Loaded exclude list:  " + string.Join(", ",m_excludeList.ToArray()) );
    }

    public static void AddExcludedWord(string w)
    {
        m_instance.m_excludeList.Add(w);
        // The whole list is rewritten on every addition, so the file matches memory after each
        // call.
        File.WriteAllLines(Application.persistentDataPath + EXCLUDE_FILE, m_instance.m_excludeList.ToArray());
        Debug.Log( "Writing exclude list: " + string.Join(", ",m_instance.m_excludeList.ToArray()) );
    }

	public static string ReverseString(string s)
	{
	    char[] c = s.ToCharArray();
	    System.Array.Reverse(c);
	    return new string(c);
    }

    public static string GetRandomWord()
    {
		string newWord = string.Empty;
		do
		{
			// Integer Random.Range excludes its upper bound, so drawn indices run 0 to Count-2;
			// for a 5-word list, 0 to 3.
			newWord = m_instance.m_wordList[Random.Range(0,m_instance.m_wordList.Count-1)];
		} while(m_instance.m_excludeList.Contains(newWord));
		return newWord;
    }

    public static string GetRandomMatchWord()
    {
        string newWord = string.Empty;
		do
		{
			newWord = m_instance.m_matchWordList[Random.Range(0,m_instance.m_matchWordList.Count-1)];
		} while(m_instance.m_excludeList.Contains(newWord));
		return newWord;
    }


	public static string GetRandomWord(int maxChars)
	{
		string newWord = string.Empty;
		do
		{
			// Redraws whole words until one fits, e.g. maxChars 9 rejects a 10-letter draw and
			// tries again.
			newWord = GetRandomWord();
		} while(newWord.Length > maxChars);
		return newWord;
	}


	public static string GetRandomWord(int maxChars, int minChars)
	{
		string newWord = string.Empty;
		// An inverted range returns the empty string at once instead of drawing.
		if(maxChars < minChars)
		{
			return newWord;
		}

		do
		{
			newWord = GetRandomWord();
		} while(newWord.Length > maxChars || newWord.Length < minChars);
		return newWord;
	}
}
