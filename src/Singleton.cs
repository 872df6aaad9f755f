using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 씬에 하나만 존재하는 컴포넌트. 없으면 만들고, 만든 오브젝트는 씬이 바뀌어도 유지한다.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
