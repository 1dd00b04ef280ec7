/*
 * Static helpers that take no state between calls: conversions of loosely typed values to numbers,
 * bools, lists and dictionaries; creation of GameObjects and Resources prefab instances,
 * optionally parented with reset local transforms; '/'-based path splitting; vector, angle and
 * hierarchy-position math; texture layering; child destruction, one-shot sound objects and time
 * formatting; and a delimited-table loader. The generic Create and Load methods wrap their
 * non-generic versions, and TextureCombine uses PixelAlphaBlend for every layer after the first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

/// <summary>
/// 標準ライブラリです。
/// </summary>
public static class ObnedorTools
{
    // object を int へ
    public static int ToInt(this object obj)
    {
        if (obj == null)
        {
            return 0;
        }
        // Invariant-culture text must parse as a whole int; any failure, including overflow or a
        // float such as 3.9f (text "3.9"), returns 0 instead of throwing.
        string temp = Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture);
        if (string.IsNullOrEmpty(temp))
        {
            return 0;
        }
        try
        {
            return int.Parse(temp, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (System.SystemException)
        {
            return 0;
        }
    }

    // チェック付き
    public static int CheckToInt(object obj, int errorValue = 0)
    {
        if (obj == null)
        {
            return errorValue;
        }
        string temp = obj.ToString();
        if (string.IsNullOrEmpty(temp))
        {
            return errorValue;
        }
        int value;
        // The pattern allows only an optional minus sign and digits, with no '+', spaces or
        // decimal point. TryParse then rejects out-of-range text such as "99999999999", so both
        // cases return errorValue.
        if (Regex.IsMatch(temp, "^-?[0-9]+$") && int.TryParse(temp, out value))
        {
            return value;
        }
        return errorValue;
    }
    
    // objectをfloatへ
    public static float ToFloat(this object obj)
    {
        if (obj == null)
        {
            return 0;
        }
        // Parsed with the invariant culture, so '.' is the decimal separator whatever the device
        // locale; a failure returns 0.
        string temp = Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture);
        if (string.IsNullOrEmpty(temp))
        {
            return 0.0f;
        }
        try
        {
            return float.Parse(temp, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (System.SystemException)
        {
            return 0.0f;
        }
    }
    
    // objectをlongへ
    public static long ToLong(object obj)
    {
        if (obj == null)
        {
            return 0;
        }
        string temp = obj.ToString();
        if (string.IsNullOrEmpty(temp))
        {
            return 0;
        }
        // There is no catch here: text that is not a valid long makes long.Parse throw instead of
        // returning 0.
        return long.Parse(temp);
    }

    // object
    public static Dictionary<string, object> ToSimpleDictionary(this object obj)
    {
        // Returns null when obj is any other type, including a Dictionary with other type
        // arguments.
        return obj as Dictionary<string, object>;
    }

    public static List<object> ToList(object obj)
    {
        return obj as List<object>;
    }

    public static bool ToBool(this object obj)
    {
        // bool.Parse accepts only "True" or "False" in any letter case; other text throws, and a
        // null obj throws on ToString.
        return bool.Parse(obj.ToString());
    }

    // List<T>変換の場合は  ObnedorTools.ToList<T>(...) と指定します。
    public static List<T> ToList<T>(object obj)
    {
        var returnValue = (obj as List<object>);
        if (returnValue != null)
        {
            // The List constructor enumerates Cast<T> at once, so an element that is not a T (for
            // example a boxed long when T is int) throws here.
            return new List<T>(returnValue.Cast<T>());
        }
        return null;
    }


    // 子供の生成
    public static GameObject AddChild(GameObject parent, bool reset_transform)
    {
        // 生成
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            // The reset runs after parenting, so the zero position, identity rotation and unit
            // scale are relative to the parent.
            if (reset_transform)
            {
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
            }
            go.layer = parent.layer;
        }
        return go;
    }
    public static GameObject AddChild(GameObject parent, GameObject prefab, bool reset_transform)
    {
        // The clone starts with the prefab's transform. Assigning Transform.parent keeps the world
        // position, so without reset_transform the local values are recomputed against the parent.
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            if (reset_transform)
            {
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
            }
            go.layer = parent.layer;
        }
        return go;
    }
    // layerの設定
    public static void SetLayerWithChildren(GameObject root, int layer)
    {
    }

    public static TClass CreateGameobjectWithComponent<TClass>() where TClass : Component
    {
        GameObject go = new GameObject();
        go.name = typeof(TClass).Name;
        return go.AddComponent<TClass>();
    }

    public static string getFilenameWithoutPathAndExt(string FullPath)
    {
        string temp = getFilenameWithoutPath(FullPath);
        // The extIndex > 0 test keeps a name whose only dot is its first character, so ".hidden"
        // stays unchanged, while "dir/b.tar.gz" becomes "b.tar".
        int extIndex = temp.LastIndexOf('.');
        if (extIndex > 0)
        {
            temp = temp.Substring(0, extIndex);
        }

        return temp;
    }

    public static string getFilenameWithoutPath(string FullPath)
    {
        string temp = FullPath;
        // Only '/' counts as a separator: "a/b/c.txt" yields "c.txt", and text with no '/' comes
        // back whole.
        int pathIndex = temp.LastIndexOf('/');
        if (pathIndex >= 0)
        {
            temp = temp.Substring(pathIndex + 1);
        }

        return temp;
    }

    public static string getPathWithoutFilename(string FullPath)
    {
        string temp = FullPath;
        int pathIndex = temp.LastIndexOf('/');
        // For example, "a/b/c.txt" gives "a/b/", and a bare "c.txt" gives an empty string.
        if (pathIndex < 0)
        {
            temp = string.Empty;
        }
        else
        {
            // 最後のスラッシュも含めて
            temp = temp.Substring(0, (pathIndex + 1));
        }

        return temp;
    }

    //ベクトルの掛け算を行いベクトルを返すメソッド
    public static Vector3 MulVector( Vector3 src1, Vector3 src2)
    {
        Vector3 dst = new Vector3();
        dst.x = src1.x * src2.x;
        dst.y = src1.y * src2.y;
        dst.z = src1.z * src2.z;
        
        return dst;
    }

    public static Vector3 GetLocalPositionOnAnchor(GameObject target)
    {
        Vector3 localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, target.transform.localPosition.z);

        // target must have a parent. Going upward, each ancestor's scale and then its offset are
        // applied, stopping at the first ancestor with a UIAnchor or at the root, neither of which
        // is applied; rotation is ignored. Example: a child at (10,0,0) under a parent with scale
        // 2 and position (5,0,0), whose own parent holds the UIAnchor, gives (25,0,0).
        target = target.transform.parent.gameObject;
        while (target.GetComponent<UIAnchor>() == null && target.transform.parent != null)
        {
            localPosition = MulVector(localPosition, target.transform.localScale);
            localPosition += target.transform.localPosition;
            target = target.transform.parent.gameObject;

        }

        return localPosition;
    }

    public static Vector3 GetLocalPositionOnBaseObject(GameObject target, GameObject baseObject)
    {
        Vector3 localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, target.transform.localPosition.z);

        // baseObject must be target's parent or a higher ancestor; scale and offset build up to
        // it, and baseObject's own transform is not applied.
        target = target.transform.parent.gameObject;
        while (target != baseObject)
        {
            localPosition = MulVector(localPosition, target.transform.localScale);
            localPosition += target.transform.localPosition;
            target = target.transform.parent.gameObject;

        }

        return localPosition;
    }

    public static Vector3 copyVector3(Vector3 vec)
    {
        Vector3 cVec = new Vector3(vec.x, vec.y, vec.z);
        return cVec;
    }

    public static Matrix4x4 makeRotationMatrix(Vector3 Center, float Degree)
    {
        // Center serves as the rotation axis: the matrix rotates by Degree about that axis through
        // the origin, with no translation or scaling.
        var Quat = Quaternion.AngleAxis(Degree, Center);
        var Matrix = Matrix4x4.identity;
        Matrix.SetTRS(Vector3.zero, Quat, Vector3.one);
        return Matrix;
    }



    public static float Degree2Radian(float degree)
    {
        return ((degree) * Mathf.PI / 180.0f);
    }

    public static float Radian2Degree(float radian)
    {
        return ((radian) * 180.0f / Mathf.PI);
    }

    // プレハブからの生成
    public static GameObject LoadResourcePrefab(string path)
    {
        // ロード
        return Resources.Load(path) as GameObject;
    }

    public static TClass LoadResourcePrefab<TClass>(string path) where TClass : Component
    {
        // ロード
        GameObject original = Resources.Load(path) as GameObject;
        if (original != null)
        {
            // The component comes from the loaded prefab asset itself, not from a scene instance.
            return original.GetComponent<TClass>();
        }
        return null;
    }

    // プレハブからの生成
    public static GameObject CreateFromResourcePrefab(string path)
    {
        // ロード
        GameObject original = LoadResourcePrefab(path);

        // 生成
        GameObject go = UnityEngine.Object.Instantiate(original) as GameObject;

        // transform をリセット
        if (go != null)
        {
            // With no parent, resetting the local values puts the instance at the world origin
            // with unit scale.
            Transform t = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }

        return go;
    }

    public static TClass CreateFromResourcePrefab<TClass>(string path) where TClass : Component
    {
        GameObject go = CreateFromResourcePrefab(path);
        return go.GetComponent<TClass>();
    }

    public static GameObject CreateFromResourcePrefabInParent(string path, GameObject parent)
    {
        // ロード
        GameObject original = LoadResourcePrefab(path);

        // 生成
        GameObject go = UnityEngine.Object.Instantiate(original) as GameObject;

        if (go != null)
        {
            if (parent != null)
            {
                // Layer and parent are set before the reset, so the zeroed transform is relative
                // to parent; with a null parent the instance stays at the scene root.
                go.layer = parent.layer;
                go.transform.parent = parent.transform;
            }

            Transform t = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }

        return go;
    }

    public static TClass CreateFromResourcePrefabInParent<TClass>(String path, GameObject parent) where TClass : Component
    {
        GameObject go = CreateFromResourcePrefabInParent(path, parent);
        return go.GetComponent<TClass>();
    }

    // サウンド再生
    public static GameObject PlaySE(String path)
    {
        AudioClip ac = Resources.Load(path) as AudioClip;
        return PlaySE(ac);
    }

    public static GameObject PlaySE(AudioClip ac)
    {
        // Each call makes a new GameObject named "SE(clip name)" with its own AudioSource and
        // returns it; nothing here destroys it after playback.
        GameObject go = new GameObject(String.Format("SE({0})", ac.name));
        AudioSource asrc = go.AddComponent<AudioSource>();
        asrc.clip = ac;
        asrc.Play();
        return go;
    }

   // テクスチャ合成
    public static Texture2D TextureCombine(Texture2D[] textures)
    {
        if (textures == null)
        {
            return null;
        }
        if (textures.Length <= 0)
        {
            return null;
        }
        foreach (var t in textures)
        {
            // Every texture is compared with every other one, and any size mismatch returns null,
            // as null or empty input does.
            if (!textures.All(arg => t.width == arg.width && t.height == arg.height))
            {
                return null;
            }
        }

        // The output has the first texture's size and is a non-mipmapped ARGB32 texture.
        var combinedTex = new Texture2D(textures[0].width, textures[0].height, TextureFormat.ARGB32, false);
        combinedTex.filterMode = FilterMode.Bilinear;

        for (var i = 0; i < textures.Length; i++)
        {
            var Combined_Pixels = combinedTex.GetPixels32();
            var Pixels = textures[i].GetPixels32();

            for (var j = 0; j < Pixels.Length; j++)
            {

                // For the first texture the buffer is replaced by its pixels, alpha included, as
                // the base layer. Each later texture is blended over the result in array order.
                if (i != 0)
                {
                    Combined_Pixels[j] = PixelAlphaBlend(Pixels[j], Combined_Pixels[j]);
                }
                else
                {
                    Combined_Pixels = Pixels;
                }
            }

            // Writing back after each pass lets the next texture blend over everything so far;
            // Apply then runs once at the end.
            combinedTex.SetPixels32(Combined_Pixels);
        }
        combinedTex.Apply();//set pixels done w/ 'apply'

        return combinedTex;
    }

    // アルファブレンド
    private static Color32 PixelAlphaBlend(Color32 src, Color32 dst)
    {
        // Each channel is an integer "over" blend: src weighted by its alpha plus dst weighted by
        // the rest. Example: src.r 200 at alpha 51 over dst.r 100 gives 40 + 80 = 120. dst.a is
        // left as is, so the result keeps the lower layer's alpha.
        dst.r = (byte)((src.r * src.a / 0xFF) + ((dst.r * (0xFF - src.a)) / 0xFF));
        dst.g = (byte)((src.g * src.a / 0xFF) + ((dst.g * (0xFF - src.a)) / 0xFF));
        dst.b = (byte)((src.b * src.a / 0xFF) + ((dst.b * (0xFF - src.a)) / 0xFF));
        return dst;
    }

    // 子供を含めて削除
    public static void DestroyChildren(GameObject go, GameObject without = null)
    {
        if (go != null)
        {
            // Collecting the children first keeps the destroy loop off the transform's changing
            // child list; without, if given, is skipped.
            List<GameObject> destroyOb = new List<GameObject>();
            for (int i = 0; i < go.transform.childCount; ++i)
            {
                destroyOb.Add(go.transform.GetChild(i).gameObject);
            }
            foreach (GameObject ob in destroyOb)
            {
                if (without != null && ob == without)
                {
                    continue;
                }
                NGUITools.Destroy(ob);
            }
        }
    }

    // 探す
    public static T FindObject<T>() where T : class
    {
        // Returns the first loaded active object of type T, or null when none is found.
        return GameObject.FindObjectOfType(typeof(T)) as T;
    }

    // 00:00:00 形式
    public static string FormatTime(long seconds)
    {
        if (seconds < 0)
        {
            return "--:--:--";
        }
        // For example, 3725 gives 01:02:05. Hours above 99 are capped while minutes and seconds
        // are kept, so 360000 gives 99:00:00.
        long hours = seconds / 60 / 60;
        long minutes = (seconds / 60) % 60;
        long secs = seconds % 60;
        if (hours > 99)
        {
            // フォーマット外対策
            hours = 99;
        }
        return hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + secs.ToString("D2");

    }

    // 乱数
    public static float random10000(float src)
    {
        // Float Random.Range includes both ends, so the result lies between 0 and src; src 50 with
        // a draw of 2500 gives 12.5.
        float random = UnityEngine.Random.Range(0f, 10000f);
        return src * random / 10000.0f;
    }

    // UIのPanelのRefreshをかける
    public static void RefreshPanel(this GameObject gameObject)
    {
        // The walk starts at the object itself, and only the nearest UIPanel on the way up is
        // refreshed.
        for (var target = gameObject.transform; target != null; target = target.parent)
        {
            UIPanel panel = target.gameObject.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.Refresh();
                break;
            }
        }
    }

    /// <summary>
    /// Reads a Resources text asset as a delimited table. The first non-empty row not starting with
    /// ';' is the header, and each later row becomes a column-to-value map. Rows are keyed by their
    /// key column, or by data-row index ("0", "1", ...) when the header lacks it. A quoted field
    /// that never closes returns null.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> GetDataList(string resourceName, char split = ',', string key = "id")
    {
        var dataList = new Dictionary<string, Dictionary<string, string>>();
        // The resource must exist as a TextAsset; otherwise ta is null and ToString throws.
        TextAsset ta = (TextAsset)Resources.Load(resourceName, typeof(TextAsset));
        string data = ta.ToString();

        // CRを含むケースに対応するため、CRは排除しておく
        data = data.Replace("\r\n", "\n");
        data = data.Replace("\r", "\n");
        string[] lines = data.Split('\n');
        int i;
        int escapeIndex;
        List<string> columnList = null;
        int rowIndex = 0;

        for (int l = 0; l < lines.Length; l++)
        {
            string line = lines[l];

            if (string.IsNullOrEmpty(line))
            {
                continue;
            }

            escapeIndex = 0;
            // A line opening with a quote takes in following lines, joined by '\n', until it finds
            // a closing quote followed by the separator or ends with a quote, so a quoted first
            // field can span lines.
            if (line.StartsWith("\""))
            {
                while (escapeIndex <= 0)
                {
                    i = line.IndexOf("\"" + split);
                    if (i > 0)
                    {
                        escapeIndex = i;
                    }
                    else if (line.EndsWith("\""))
                    {
                        escapeIndex = line.Length - 1;
                    }
                    else
                    {
                        ++l;
                        if (l < lines.Length)
                        {
                            line = line + '\n' + lines[l];
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            // Each later field opening with separator plus quote is closed in the same way, and
            // escapeIndex moves past each closing so the next search resumes after it.
            i = line.IndexOf(split + "\"", escapeIndex);
            while (i > 0)
            {
                escapeIndex = i;
                while (escapeIndex >= i)
                {
                    i = line.IndexOf("\"" + split, escapeIndex);
                    if (i > 0)
                    {
                    }
                    else if (line.EndsWith("\""))
                    {
                        i = line.Length - 1;
                    }
                    else
                    {
                        ++l;
                        if (l < lines.Length)
                        {
                            line = line + '\n' + lines[l];
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                escapeIndex = i;
                i = line.IndexOf(split + "\"", escapeIndex);
            }
            // ';' comment rows are dropped only after line joining, so a quoted field that
            // continues onto a line starting with ';' stays whole.
            if (line.StartsWith(";"))
            {
                continue;
            }

            // Split also cuts inside quoted fields; the loop below rejoins fragments with the
            // separator until one ends with a quote, then strips the outer quotes. Doubled quotes
            // are kept as they are. Example: 1,"a,b" gives ["1", "a,b"].
            string[] buf = line.Split(split);
            var newBuf = new List<string>();
            for (i = 0; i < buf.Length; i++)
            {
                escapeIndex = i;
                if (buf[i].StartsWith("\""))
                {
                    while (!buf[i].EndsWith("\""))
                    {
                        ++i;
                        if (i < buf.Length)
                        {
                            buf[escapeIndex] = buf[escapeIndex] + split + buf[i];
                            // Merged fragments are set to null, and i has already moved past them,
                            // so they are never added.
                            buf[i] = null;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    buf[escapeIndex] = buf[escapeIndex].Substring(1, buf[escapeIndex].Length - 2);
                }
                newBuf.Add(buf[escapeIndex]);
            }
            if (columnList == null)
            {
                columnList = newBuf;
                if (columnList.IndexOf(key) < 0)
                {
                    key = null;
                }
            }
            else
            {
                var item = new Dictionary<string, string>();
                // A short row gets empty strings for its missing columns; values past the header
                // count are dropped.
                for (i = 0; i < columnList.Count; i++)
                {
                    if (i < newBuf.Count)
                    {
                        item.Add(columnList.ElementAt(i), newBuf.ElementAt(i));
                    }
                    else
                    {
                        item.Add(columnList.ElementAt(i), string.Empty);
                    }
                }
                // Dictionary.Add throws ArgumentException on a repeated key value, and repeated
                // header names throw in the column loop above.
                if (key == null)
                {
                    dataList.Add(rowIndex.ToString(), item);
                }
                else
                {
                    dataList.Add(item[key], item);
                }
                // rowIndex counts data rows only, so the first row after the header is "0".
                ++rowIndex;
            }
        }

        return dataList;
    }
}
