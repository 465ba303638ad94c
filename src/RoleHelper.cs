/*
 * Loads avatar textures from Resources under people/ by key, keeps them in a static cache shared
 * by every instance and assigns the result to a UITexture. The first instance to start becomes
 * Self.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoleHelper : MonoBehaviour {
	
	public RoleHelper()
    {
	}

	/// <summary>
	/// 所有已加载的用户头像
	/// </summary>
	private static Dictionary<string,Texture> AllroleRes = new Dictionary<string, Texture>();
	private static RoleHelper self = null;
	public static RoleHelper Self {
		get {
			return self;
		}
	}
	void Start(){
		if(null == self){
			self = this;
		}
	}
	
	/// <summary>
	/// 用户头像的显示
	/// </summary>
	/// <param name="key">角色身份标示(性别+角色编码)</param>
	/// <param name="target"></param>
	public void showUserRole(string key,UITexture target){
		
		StartCoroutine (loadUserRole(key,target));
	}
	private IEnumerator loadUserRole(string key,UITexture target){
		
		// Only successful loads are cached, so a missing key is loaded again on each call; the
		// whole lookup runs before the first yield.
		if (!AllroleRes.ContainsKey (key)) {
            Object tObject = LoadResRole(key);
            if (null != tObject)
            {
                AllroleRes.Add(key, (Texture)tObject);
            }
		}
		
		// A failed load leaves the texture as it was.
		if (AllroleRes.ContainsKey (key)) {
			target.mainTexture = AllroleRes [key];
		}
		yield return 0;
	}
	
	private void clear()
	{
		AllroleRes.Clear();
	}
	
	private Object LoadResRole(string path)
	{
		return Resources.Load("people/" + path);
	}
}
