/*
 * Offers null-tolerant readers over LitJson JsonData. Each keyed getter returns the value only
 * when data is non-null and non-empty and holds the key with a non-null value. Otherwise it
 * returns 0, an empty string or null. Numeric getters parse the value's ToString text, so both 12
 * and "12" read as 12.
 */
using UnityEngine;
using System;
using LitJson;

public class JsonUtil {


    public static JsonData GetSafeJsonObj(JsonData data, string Keyvalue)
    {
        if (null != data && 0 != data.Count && true == data.Keys.Contains(Keyvalue) && null != data[Keyvalue]) {
            return data[Keyvalue];
        }
        return null;
    }

    /// <summary>
    /// Parses the value itself rather than a keyed member; null or non-integer text gives 0.
    /// </summary>
    public static int GetSafeInt32(JsonData data)
    {
        int iReturnValue = 0;
        if (null != data && int.TryParse(data.ToString(), out iReturnValue)) {
            return iReturnValue;
        }

        return 0;
    }
    public static int GetSafeInt32(JsonData data, string Keyvalue)
    {
        if (null != data && 0 != data.Count && true == data.Keys.Contains(Keyvalue) && null != data[Keyvalue]) {
            int iReturnValue = 0;
            // Text such as "12.5" fails int parsing and yields 0, the same as a missing key.
            if (int.TryParse(data[Keyvalue].ToString(), out iReturnValue)) {
                return iReturnValue;
            }
        }
        return 0;
    }

    /// <summary>
    /// This is an instance method, unlike the static GetSafeJsonObj that it matches, so callers
    /// need a JsonUtil object.
    /// </summary>
    public JsonData GetSafeData(JsonData data, string Keyvalue)
    {
        if (null != data && 0 != data.Count && true == data.Keys.Contains(Keyvalue) && null != data[Keyvalue]) {
            return data[Keyvalue];
        }
        return null;
    }


    // 문자열은 일단 기존 방식을 사용
    public static string GetSafeString(JsonData data, string Keyvalue)
    {
        if (null != data && 0 != data.Count && true == data.Keys.Contains(Keyvalue) && null != data[Keyvalue]) {
            // Numbers come back as their text, and a missing key gives string.Empty rather than
            // null.
            return data[Keyvalue].ToString();
        }

        return string.Empty;
    }

    public static long GetSafelong(JsonData data, string Keyvalue)
    {
        if (null != data && 0 != data.Count && true == data.Keys.Contains(Keyvalue) && null != data[Keyvalue]) {
            long lReturnValue = 0;
            if (long.TryParse(data[Keyvalue].ToString(), out lReturnValue)) {
                return lReturnValue;
            }
        }
        return 0;
    }

    public static float GetSafeFloat(JsonData data, string Keyvalue)
    {
        if (null != data && 0 != data.Count && true == data.Keys.Contains(Keyvalue) && null != data[Keyvalue]) {
            float fReturnValue = 0;
            // float.TryParse uses the current culture, so the decimal separator it accepts depends
            // on device settings.
            if (float.TryParse(data[Keyvalue].ToString(), out fReturnValue)) {
                return fReturnValue;
            }
        }
        return 0.0f;
    }

}
