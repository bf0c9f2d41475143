/*
 * Draws a centred four-button navigation bar (Game, Settings, Editor, About) at the top of a scene
 * and saves the settings to PlayerPrefs. Start logs the scene load and counts sessions. OnGUI
 * redraws the bar on each GUI pass, scaling it for small or mobile screens and disabling it until
 * the online table has loaded. SavePrefs runs when another scene moves to Game, and on quit, where
 * it ends by calling Application.Quit.
 */
using UnityEngine;

[System.Serializable]
public class GUINavegation : MonoBehaviour {
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinalone;
	
	private string gamebuttontitle;
	private int maxwidth;
	private int maxheight;
	private bool isMobile;
	private bool isQuitting;
	
	public virtual void Start () {
		StartCoroutine(Analytiks.LogEvent("Load Scene"));
		if(Application.loadedLevelName == "Game") {
			// Reloading Game through the New Game button also lands here, so each restart counts
			// as a session.
			Analytiks.session++;
			Analytiks.totalsessions++;
		}
		// On mobile the GUI is always scaled to the width limit, even on screens wider than it,
		// which then scales up.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) isMobile = true;
	}

	public virtual void OnGUI () {
		if(GUISettingss.isTakingImage) return;
		if(GUIAbout.appStore == AppStore.TresDm && !GUIAbout.unlocked && GUIAbout.koins < 1) return;
		
		maxwidth = Screen.width;
		maxheight = Screen.height;
		// Landscape screens get a 1280-unit layout width and portrait screens 720.
		if(maxwidth > maxheight) GUISettingss.widthLimit = 1280;
		else GUISettingss.widthLimit = 720;
		
		if(Screen.width < GUISettingss.widthLimit || isMobile) {
			// Scales both axes by Screen.width/widthLimit, so the layout is widthLimit units wide;
			// a 640x960 screen uses 720, scale 0.889, and maxheight = 720*960/640 = 1080 in
			// integer math.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3((1f*Screen.width) / (1f*GUISettingss.widthLimit), (1f*Screen.width) / (1f*GUISettingss.widthLimit), 1));
			maxwidth = GUISettingss.widthLimit;
			maxheight = GUISettingss.widthLimit*Screen.height/Screen.width;
		}
		
		GUI.enabled = GUISettingss.isOnlineTableLoaded;
		
		if(Application.loadedLevelName == "Game") gamebuttontitle = LanguageManager.GetText("New Game");
		else gamebuttontitle = LanguageManager.GetText("Game");
		
		GUI.skin = skinleft;
		// Four 120-wide buttons run from maxwidth/2-240 to maxwidth/2+240, centred.
		if(GUI.Button(new Rect(maxwidth/2-240, 0, 120, 60), gamebuttontitle)) {
			// The check uses the localized title, so it holds in any language; only the Game scene
			// shows "New Game".
			if(gamebuttontitle == LanguageManager.GetText("New Game")) GUISettingss.startNewGame = true;
			// Prefs are not saved when already in Game, and false keeps the app running.
			if(Application.loadedLevelName != "Game") SavePrefs(false);
			Application.LoadLevel("Game");
		}
		
		GUI.skin = skincenter;
		if(GUI.Button(new Rect(maxwidth/2-120, 0, 120, 60), LanguageManager.GetText("Settings"))) Application.LoadLevel("Settings");
		
		GUI.skin = skincenter;
		if(GUI.Button(new Rect(maxwidth/2, 0, 120, 60), LanguageManager.GetText("Editor"))) Application.LoadLevel("Editor");

		GUI.skin = skinright;
		if(GUI.Button(new Rect(maxwidth/2+120, 0, 120, 60), LanguageManager.GetText("About"))) Application.LoadLevel("About");
		
		GUI.skin = skincenter;
		// A one-entry grid drawn over the current scene's button makes it look selected; Game has
		// none, as its title changes instead.
		if(Application.loadedLevelName == "Settings") GUI.SelectionGrid(new Rect(maxwidth/2-120, 0, 120, 60), 0, new string[] { LanguageManager.GetText("Settings") }, 1);
		
		if(Application.loadedLevelName == "Editor") GUI.SelectionGrid(new Rect(maxwidth/2, 0, 120, 60), 0, new string[] { LanguageManager.GetText("Editor") }, 1);
		
		GUI.skin = skinright;
		if(Application.loadedLevelName == "About") GUI.SelectionGrid(new Rect(maxwidth/2+120, 0, 120, 60), 0, new string[] { LanguageManager.GetText("About") }, 1);
	}
	
	public virtual void OnApplicationQuit () {
		// Quitting is held back so the quit event and saved prefs can go out first;
		// SavePrefs(true) then calls Application.Quit itself, which comes back here and goes through.
		if(isQuitting) return;
		isQuitting = true;
		Application.CancelQuit();
		StartCoroutine(Analytiks.LogEvent("Quit Game"));
		SavePrefs(true);
	}

	public virtual void SavePrefs (bool quitting) {
		PlayerPrefs.SetFloat("VolumeFX", GUISettingss.volumeFX);
		PlayerPrefs.SetFloat("VolumeBG", GUISettingss.volumeBG);
		PlayerPrefs.SetString("TableName", GUISettingss.tableName);
		PlayerPrefs.SetInt("TableType", GUISettingss.tableType);
		PlayerPrefs.SetInt("RelaxMode", GUISettingss.relaxMode ? 1 : 0);
		PlayerPrefs.SetInt("FasterRender", GUISettingss.fastRender ? 1 : 0);
		PlayerPrefs.SetInt("ShowInstructions", GUISettingss.showInstructions ? 1 : 0);
		PlayerPrefs.SetInt("ShowControls", GUISettingss.showControls ? 1 : 0);
		
		string tableScoresTemp = "";
		// Joins the scores with a separator between items and none after the last; an empty array
		// stores an empty string.
		for(int i = 0; i < GUISettingss.tableScores.length; i++) {
			tableScoresTemp += GUISettingss.tableScores[i];
			if(i < GUISettingss.tableScores.length-1) tableScoresTemp += "ยง";
		}
		PlayerPrefs.SetString("TableScores", tableScoresTemp);
		
		string ratedTablesTemp = "";
		for(int j = 0; j < GUISettingss.ratedTables.length; j++) {
			ratedTablesTemp += GUISettingss.ratedTables[j];
			if(j < GUISettingss.ratedTables.length-1) ratedTablesTemp += "\n";
		}
		PlayerPrefs.SetString("RatedTables", ratedTablesTemp);
		
		PlayerPrefs.SetInt("Language", GUISettingss.defaultLanguage);
		PlayerPrefs.SetString("LangVersions", GUISettingss.langsVersions);
		
		// Flushed before quitting so the values reach storage.
		PlayerPrefs.Save();
		if(quitting) Application.Quit();
	}

}
