/*
 * Works out where scenario data lives and loads text, textures and audio from there. Initialize
 * fills the image, script and sound directories and the define, top-script and first-script
 * filenames according to Setting.location. Those values come either from a newline-separated path
 * list next to the executable or from Setting presets. It then loads the define and top scripts
 * before calling back. Text and texture loaders branch on the same location: local files are read
 * from disk, phone resources go through Resources.Load with the extension removed, and downloads
 * are passed with their callback to AssetBundleLoader.Queue. The most recent results also sit in
 * static buffers on the singleton, and each later load overwrites them.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using ScenarioEngine;
using System;


namespace ScenarioEngine {

  public class ResourceManager : Singleton<ResourceManager> {

    /// <summary>
    /// -1 means that no page was given; HasPage compares against this value.
    /// </summary>
    private const int DEFAULT_PAGE_INDEX = -1;
    private string imagePath = string.Empty;
    private string scriptPath = string.Empty;
    private string firstScriptFilename = string.Empty;
    private string defineFilename = string.Empty;
    private string topScriptFilename = string.Empty;
    private string soundPath = string.Empty;
    /// <summary>
    /// Set only from the sixth path-list line on WindowsLocal. If that line is not an integer,
    /// int.TryParse stores 0 here, not -1.
    /// </summary>
    private int page = DEFAULT_PAGE_INDEX;

    private string defineString = string.Empty;
    private string topScript = string.Empty;

    /// <summary>
    /// Each static accessor reads or writes a field on the single instance, so every caller shares
    /// one slot. The setters are private, so only the loaders in this class change them.
    /// </summary>
    public static Texture ReturnTextureBuffer {
      get {
        return instance._ReturnTextureBuffer;
      }
      private set {
        instance._ReturnTextureBuffer = value;
      }
    }
    private Texture _ReturnTextureBuffer;

    /// <summary>
    /// Holds the text from the last load that finished synchronously, with CRLF converted to LF.
    /// Initialize reads the path list from it right after calling LoadText.
    /// </summary>
    public static string ReturnTextBuffer {
      get {
        return instance._ReturnTextBuffer;
      }
      private set {
        instance._ReturnTextBuffer = value;
      }
    }
    private string _ReturnTextBuffer = string.Empty;

    public static AudioClip ReturnAudioClip {
      get {
        return instance._ReturnAudioClip;
      }
      private set {
        instance._ReturnAudioClip = value;
      }
    }
    private AudioClip _ReturnAudioClip;

    /// <summary>
    /// Written only by the PhoneDownload branch of LoadText. It keeps the full name, extension
    /// included, before the extension is cut off for the bundle queue.
    /// </summary>
    public static string LoadTextFilename {
      get {
        return instance._LoadTextFilename;
      }
      private set {
        instance._LoadTextFilename = value;
      }
    }
    private string _LoadTextFilename;

    /// <summary>
    /// The getters below return empty strings until this has run. The callback is passed on and is
    /// called once the top script has loaded.
    /// </summary>
    public static void Initialize(Action callback) {
      Debugger.Log("location in resourcemanager", Setting.location);
      switch(Setting.location) {
        case Setting.DataLocation.WindowsLocal: {
          string dataPath = GetExecPath();
          // The path list is split on '\n'. Its lines hold, in order: image directory, script
          // directory (both prefixed with the executable path), define filename, top-script
          // filename, first-script filename and page. The text was already turned from CRLF to LF,
          // so no trailing '\r' is left on the entries. If the file is missing, every path keeps
          // its initial value.
          if(File.Exists(dataPath + Setting.windowPath.pathList)) {
            LoadText(dataPath + Setting.windowPath.pathList);
            // With no callback, LoadText on WindowsLocal fills ReturnTextBuffer before it returns,
            // so reading the buffer on the next line is valid.
            string tstr = ReturnTextBuffer;
            string[] path_list = tstr.Split('\n');
            instance.imagePath = dataPath + path_list[0];
            instance.scriptPath = dataPath + path_list[1];
            instance.defineFilename = path_list[2];
            instance.topScriptFilename = path_list[3];
            instance.firstScriptFilename = path_list[4];
            int.TryParse(path_list[5], out instance.page);
            instance.soundPath = Setting.windowPath.soundDir;
          }
          break;
        }
        case Setting.DataLocation.PhoneResource: {
          instance.firstScriptFilename = Setting.phoneResourcePath.firstScriptFilename;
          instance.scriptPath = Setting.phoneResourcePath.scriptDir;
          instance.imagePath = Setting.phoneResourcePath.imageDir;
          instance.defineFilename = Setting.phoneResourcePath.defineFilename;
          instance.topScriptFilename = Setting.phoneResourcePath.topScriptFilename;
          instance.soundPath = Setting.phoneResourcePath.soundDir;
          break;
        }
        case Setting.DataLocation.PhoneDownload:{
          instance.firstScriptFilename = Setting.phoneDownloadPath.firstScriptFilename;
          instance.scriptPath = Setting.phoneDownloadPath.scriptDir;
          instance.imagePath = Setting.phoneDownloadPath.imageDir;
          instance.defineFilename = Setting.phoneDownloadPath.defineFilename;
          instance.topScriptFilename = Setting.phoneDownloadPath.topScriptFilename;
          instance.soundPath = Setting.phoneDownloadPath.soundDir;
          break;
        }
        // For PhoneSD only the sound directory is set; script, image and filename fields keep
        // their initial values.
        case Setting.DataLocation.PhoneSD: {
          instance.soundPath = Setting.phoneSDPath.soundDir;
          break;
        }
        default: {
          instance.soundPath = "Sound/";
          break;
        }
      }
      ReloadUtilityFilies(callback);
    }

    /// <summary>
    /// Both loads are started here, but only the top-script callback calls callback, so completion
    /// is tied to the top script. On WindowsLocal and PhoneResource, LoadText runs its callback
    /// before returning, so the define string is stored first. Backslashes become forward slashes
    /// in both texts.
    /// </summary>
    private static void ReloadUtilityFilies(Action callback) {
      LoadText(instance.defineFilename, (string define) => {
        instance.defineString = define.Replace("\\", "/");
      });
      LoadText(instance.topScriptFilename, (string top) => {
        instance.topScript = top.Replace("\\", "/");
        callback();
      });
    }

    public static string GetDefine() {
      return instance.defineString;
    }

    public static string GetTopScript() {
      return instance.topScript;
    }

    public static string GetFirstScriptFilename() {
      return instance.firstScriptFilename;
    }

    /// <summary>
    /// Frees unused assets and forces a garbage collection before each load. The path is imagePath
    /// + fn: imagePath "Image/" with fn "bg.png" gives "Image/bg.png", which becomes "Image/bg" for
    /// Resources and the bundle queue. On WindowsLocal a missing file makes the callback receive
    /// null.
    /// </summary>
    public static void LoadTextureQueue(string fn, Action<Texture> callback) {
      Resources.UnloadUnusedAssets();
      System.GC.Collect();
      Texture tex = new Texture();
      Texture2D texture2d = new Texture2D(0, 0);
      string filename = instance.imagePath + fn;

      Debugger.Log("load texture queue. filename is", filename);
      switch (Setting.location) {
        case Setting.DataLocation.WindowsLocal: {
          if(File.Exists(filename)) {
            byte[] data = File.ReadAllBytes(filename);
            texture2d.LoadImage(data);
            tex = texture2d;
            tex.wrapMode = TextureWrapMode.Clamp;
            // Every loaded texture is clamped, and only names ending in ".png" get point
            // filtering. The check is case-sensitive, so ".PNG" keeps the default filter.
            if(filename.EndsWith(".png")) {
              tex.filterMode = FilterMode.Point;              
            }
          } else {
            tex = null;
            Debugger.Log("texture file not found");
          }
          break;
        }
        case Setting.DataLocation.PhoneResource: {
          tex = LoadFromResouces<Texture>(filename);
          if(tex == null) {
            // If no Texture asset exists under the name, the image is looked for as raw bytes
            // stored in a TextAsset and decoded with LoadImage.
            TextAsset data = LoadFromResouces<TextAsset>(filename);
            if(data == null) {
              Debugger.Log("texture file not found");
            } else {
              texture2d = new Texture2D(0, 0, TextureFormat.ARGB32, false);
              texture2d.LoadImage(data.bytes);
              tex = texture2d;
              tex.wrapMode = TextureWrapMode.Clamp;
              if(filename.EndsWith(".png")) {
                tex.filterMode = FilterMode.Point;
              }
              Debugger.Log("load texture from bytes data", filename);
            }
          } else {
            Debugger.Log("load texture", filename);
          }
          break;
        }
        case Setting.DataLocation.PhoneSD: {
          break;
        }
        case Setting.DataLocation.PhoneDownload: {
          // Returns early without calling callback here; it is handed to AssetBundleLoader, which
          // decides when it runs.
          int index = filename.LastIndexOf('.');
          if(index != -1) {
            filename = filename.Substring(0, index);
          }
          AssetBundleLoader.Queue(filename, callback);
          return;
        }
      }
      if(callback != null) {
        callback(tex);
      }
    }

    /// <summary>
    /// On WindowsLocal and PhoneResource the text is returned at once and callback runs before the
    /// method returns. A missing file gives an empty string. On PhoneDownload the method returns an
    /// empty string and the real text reaches only the callback.
    /// </summary>
    public static string LoadText(string filename, Action<string> callback = null) {
      Resources.UnloadUnusedAssets();
      System.GC.Collect();

      Debugger.Log("load text. filename is", filename);
      string text = string.Empty;
      switch(Setting.location) {
        case Setting.DataLocation.WindowsLocal: {
          if(File.Exists(filename)) {
            StreamReader sr = new StreamReader(filename);
            text = sr.ReadToEnd();
            sr.Close();
          } else {
            text = string.Empty;
          }
          break;
        }
        case Setting.DataLocation.PhoneResource: {
          TextAsset textAsset = LoadFromResouces<TextAsset>(filename);
          // TextAsset.ToString returns the asset's text content.
          text = textAsset == null ? null : textAsset.ToString();
          if(text == null) {
            text = string.Empty;

            Debugger.Log("text file not found!", filename);
          } else {
            Debugger.Log("text file is", text);
          }
          break;
        }
        case Setting.DataLocation.PhoneDownload: {
          LoadTextFilename = filename;
          int index = filename.LastIndexOf('.');
          if(index != -1) {
            filename = filename.Substring(0, index);
          }
          AssetBundleLoader.Queue(filename, callback);
          return string.Empty;
        }
        // PhoneSD leaves text empty, so callers get an empty string.
        case Setting.DataLocation.PhoneSD: {
          break;
        }
      }
      // Turns CRLF into LF only: "a\r\nb" becomes "a\nb", and a lone '\r' stays as it is.
      ReturnTextBuffer = text.Replace("\r\n", "\n");

      string result = text.Replace("\r\n", "\n");
      if(callback != null) {
        callback(result);        
      }
      return ReturnTextBuffer;
    }

    /// <summary>
    /// The full path is scriptPath + Setting.text.languagePath + filename. On PhoneDownload this
    /// call does not update the returned buffer; the script arrives through callback.
    /// </summary>
    public static string LoadScript(string filename, Action<string> callback) {
      LoadText(instance.scriptPath + Setting.text.languagePath + filename, callback);
      return ReturnTextBuffer;
    }

    /// <summary>
    /// For every location the clip is fetched through Resources at soundPath + fn with the
    /// extension removed. A missing clip is logged, stored as null in ReturnAudioClip and returned
    /// as null.
    /// </summary>
    public static AudioClip LoadSound(string fn) {
      AudioClip clip = new AudioClip();
      string filename = instance.soundPath + fn;

      switch(Setting.location) {
        case Setting.DataLocation.WindowsLocal: {
          break;
        }
        case Setting.DataLocation.PhoneResource: {
          break;
        }
        case Setting.DataLocation.PhoneSD: {
          break;
        }
        case Setting.DataLocation.PhoneDownload: {
          break;
        }
      }
      clip = LoadFromResouces<AudioClip>(filename);
      if(clip == null) {
        Debugger.Log("file not found", filename);
      }

      ReturnAudioClip = clip;
      return ReturnAudioClip;
    }

    public static bool HasPage() {
      // True only on WindowsLocal when a page was read, meaning page is no longer -1.
      return Setting.location == Setting.DataLocation.WindowsLocal && instance.page != DEFAULT_PAGE_INDEX;
    }

    public static int GetPage() {
      // Other locations always report page 0, whatever the field holds.
      if(Setting.location == Setting.DataLocation.WindowsLocal) {
        return instance.page;
      } else {
        return 0;
      }
    }

    private static string GetExecPath() {
      // Application.dataPath points at the player's data folder, so "/../" points at the folder
      // above it.
      return Application.dataPath + "/../";
    }

    /// <summary>
    /// Removes everything from the last '.' onward, because Resources.Load takes names without
    /// extensions: "Image/bg.png" becomes "Image/bg". Resources.Load gives null when the asset is
    /// not found, and the cast with "as" also gives null when the asset is of another type.
    /// </summary>
    private static Type LoadFromResouces<Type> (string filename) where Type : UnityEngine.Object {
      int index = filename.LastIndexOf('.');
      if(index != -1) {
        filename = filename.Substring(0, index);
      }

      UnityEngine.Object asset = Resources.Load(filename, typeof(Type));

      return asset as Type;
    }

    /// <summary>
    /// Returns whichever of the last '/' and the last ':' comes later. For "C:/a/b.txt" the slash
    /// is at 4 and the colon at 1, so the result is 4. With neither present, both are -1 and the
    /// result is -1.
    /// </summary>
    private static int getLastSeparator(string fullpath) {
      int lastSlash  =  fullpath.LastIndexOf("/");
      int lastColon =  fullpath.LastIndexOf(":");
        
      int separator = 0;
      if(lastSlash > lastColon)
        separator = lastSlash;
      else
        separator = lastColon;
      return separator;
    }

    private static string getPathFromFullpath(string fullpath) {
      return fullpath.Substring(0, getLastSeparator(fullpath));
    }
    
    /// <summary>
    /// For "C:/a/b.txt" this gives "b.txt". With no separator the index is -1, so the whole string
    /// is returned.
    /// </summary>
    private static string getFilenameFromFullpath(string fullpath) {
      return fullpath.Substring(getLastSeparator(fullpath) + 1);
    }
  }
}
