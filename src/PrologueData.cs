/*
 * Downloads a JSON file of prologue captions chosen by the device language, flattens it into a
 * list of strings and hands that list to the PrologueManager on the same object. Korean gets its
 * own file, every Chinese variant shares one, and every other language falls back to English.
 * Start runs the download as a coroutine. DataLoad runs only after a download succeeds, and
 * outputCaption only gives results after that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PrologueData : MonoBehaviour {
    const string URL = "http://game-data.example/GOH/prologue.json";
    const string URL_EN = "http://game-data.example/GOH/prologue_en.json";
    const string URL_CN = "http://game-data.example/GOH/prologue_cn.json";
    
    /// <summary>
    /// Captions in file order, flattened from nested arrays. It stays null until DataLoad runs, so
    /// outputCaption must not be called before then.
    /// </summary>
    List<string> caption;
	// Use this for initialization
	void Start () {
        DataDownLoad();
	}
	
    public void DataDownLoad()
    {
        StartCoroutine(PrologueDataDownload());
    }
    
    /// <summary>
    /// Waits for the request to finish before reading it. On any error it logs the error and stops,
    /// so no captions reach PrologueManager and caption stays null.
    /// </summary>
    IEnumerator PrologueDataDownload()
    {
        WWW www = null;
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            www = new WWW(URL);
        }
        else if (Application.systemLanguage == SystemLanguage.Chinese ||
            Application.systemLanguage == SystemLanguage.ChineseSimplified ||
            Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            www = new WWW(URL_CN);
        }
        else
        {
            www = new WWW(URL_EN);
        }
        yield return www;
        
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            yield break;
        }
        DataLoad(www.text);
    }
    
    /// <summary>
    /// Expects "PrologueInfo" to be an array of arrays and appends every inner entry in order. For
    /// example, [["a","b"],[],["c"]] gives a, b, c, and empty inner arrays add nothing. The
    /// language test repeats the one in PrologueDataDownload so the manager is tagged with the
    /// language of the file that was actually fetched.
    /// </summary>
    void DataLoad(string _json)
    {
        JsonData json = JsonMapper.ToObject(_json);
        
        JsonData captionData = JsonUtil.GetSafeJsonObj(json, "PrologueInfo");
        caption = new List<string>();
        for (int i = 0; i < captionData.Count; i++)
        {
            if (0 != captionData[i].Count)
            {
                for (int j = 0; j < captionData[i].Count; j++)
                {
                    caption.Add(captionData[i][j].ToString());
                }
            }            
        }
        
        // 언어별 캡션 복사
        // kr
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            transform.GetComponent<PrologueManager>().copyCaption(caption,
                PrologueManager.PROLOGUE_LANGUAGE.KR);
        }
        // cn
        else if (Application.systemLanguage == SystemLanguage.Chinese ||
            Application.systemLanguage == SystemLanguage.ChineseSimplified ||
            Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            transform.GetComponent<PrologueManager>().copyCaption(caption,
                PrologueManager.PROLOGUE_LANGUAGE.CN);
        }
        // en
        else
        {
            transform.GetComponent<PrologueManager>().copyCaption(caption,
                PrologueManager.PROLOGUE_LANGUAGE.EN);
        }
    }
    
    /// <summary>
    /// Appends to the caller's list instead of replacing it, so entries already in str are kept
    /// ahead of the captions.
    /// </summary>
    public void outputCaption(List<string> str)
    {
        for (int i = 0; i < caption.Count; i++)
        {
            str.Add(caption[i]);
        }
    }
}
