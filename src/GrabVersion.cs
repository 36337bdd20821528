using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GrabVersion : MonoBehaviour {
	public static GrabVersion instance;

	public string version;
	public TextAsset versionFile;
	public string url;
	[SerializeField]
	public UnityEngine.Events.UnityEvent onLoaded;
	[SerializeField]
	public UnityEngine.Events.UnityEvent onFailed;
	public GameObject[] controllableComponents;

	public float timeout = 10f;

	public bool runForStandalone = true;
	public bool runForWeb = true;

	WWW www;
	public static JSONObject data;
	public static JSONObject versionInfo;
	public static bool upgrade = false;
	public static string motd = string.Empty;
	public static bool failed = false;
	public static bool received = false;

	System.Collections.Generic.Dictionary<string, GameObject> componentDictionary = 
   		new System.Collections.Generic.Dictionary<string, GameObject>();
   	
	void Awake() {
		instance = this;
	}

	void Start () {
		foreach(GameObject g in controllableComponents) {
			componentDictionary.Add(g.name, g);
		}

		if(versionFile != null) {
			version = versionFile.text.Trim();
		}

		bool runNow = false;
#if UNITY_STANDALONE || BUILD_CPP || UNITY_EDITOR
		runNow = runForStandalone;
#endif
		if(runNow) {
			LoadVersions();
		}
	}

	public void LoadVersions() {
		failed = false;
		received = false;
		StartCoroutine(Grab());
		StartCoroutine(Timeout());
	}

	IEnumerator Timeout() {
		yield return new WaitForSeconds(timeout);
		if(!received && !failed) {
			Debug.Log("Timed out");
			ProcessFailed();
		}
	}

	void ProcessFailed() {
		failed = true;
		if(onFailed != null) {
			onFailed.Invoke();
		}
		if(www != null) {
			www.Dispose();
			www = null;
		}
	}

	IEnumerator Grab() {
		yield return new WaitForSeconds(0.1f);

		var randomUrl = url + "?r=" + UnityEngine.Random.value;
		
		www = new WWW(randomUrl);
		yield return www;

		if(!failed) {
			if(www.error == null || www.error == string.Empty) {
				ProcessReceived();
			} else {
				Debug.Log("WWW Error:");
				Debug.Log(www.error);
				ProcessFailed();
			}
		}
	}

	void ProcessReceived() {
		received = true;
		string t = www.text;
		data = new JSONObject(t);
		ProcessData();
		UpdateUI();
		if(onLoaded != null) {
			onLoaded.Invoke();
		}
		www.Dispose();
		www = null;
	}

	void ProcessData() {
		motd = data["motd"].str;
		Debug.Log("motd: " + motd);
		
		var versionsArray = data.GetField("versions");
		
		var count = versionsArray.Count;
		
		string v;
		for(int i = 0; i != count; i++) {
			var propertyObj = versionsArray[i];
			

			v = propertyObj["version"] ? propertyObj["version"].str : null;
			versionInfo = propertyObj;
			upgrade = propertyObj["upgrade"].b;

			if(v == version) {
				break;
			}
		}

		Debug.Log("Process data finished");
	}

	GameObject FastFind(string key) {
		if(componentDictionary.ContainsKey(key)) return componentDictionary[key];
		return GameObject.Find(key);
	}

	public void UpdateUI() {
		var uiArray = versionInfo["ui"];
		if(uiArray) {
			var keys = uiArray.keys;
			foreach(var k in keys) {
				Debug.Log("Object: " + k);
				
				var go = FastFind(k);
				if(go) {
					var subJsonArray = uiArray[k];
					Debug.Log("Values: " + subJsonArray.ToString());
					foreach(var k2 in subJsonArray.keys) {
						if(k2 == "text") {
							var text = go.GetComponent<Text>();
							if(text) {
								var str = subJsonArray[k2].str;
								Debug.Log("  text: " + str);
								
								text.enabled = true;
								StartCoroutine(SetTextUI(text, str));
							}
						} else if(k2 == "active") {
							var b = subJsonArray[k2].b;
							Debug.Log("  active: " + b);
							
							go.SetActive(b);
						}
					}
				}
			}
		}
	}

	IEnumerator SetTextUI(Text textUI, string value) {
		yield return 0;
		if(textUI != null) {
			textUI.text = value;
		}
	}

	public void OpenUpgradeLink() {
		var link = versionInfo["link"].str;

		Application.OpenURL(link);
		Application.Quit();
	}

	public void ApplicationLoadLevel(int levelIndex) {
		Application.LoadLevel(levelIndex);
	}

	public void ApplicationLoadLevel(string levelName) {
		Application.LoadLevel(levelName);
	}

	public void ApplicationLoadLevelIfNoUpgrade(int levelIndex) {
		if(!upgrade) {
			ApplicationLoadLevel(levelIndex);
		}
	}

	public void ApplicationLoadLevelIfNoUpgrade(string levelName) {
		if(!upgrade) {
			ApplicationLoadLevel(levelName);
		}
	}
}
