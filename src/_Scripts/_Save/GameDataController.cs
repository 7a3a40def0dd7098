/*
 * Saves and loads the whole Models state as one JSON file under Application.persistentDataPath,
 * with a second file holding the previous save. Saving copies the current file to the backup
 * before overwriting it. Loading first migrates legacy plain-JSON files, then tries the main file,
 * then the backup, then the bundled default config, and gives the save an id if it has none. The
 * lazy singleton is not a Unity component and keeps no game data itself.
 */
using UnityEngine;
using System;
using System.IO;

public class GameDataController
{
    /// <summary>
    /// Passed to every MTUtils read and write of the current-format files; legacy files are read
    /// with false.
    /// </summary>
    private static readonly bool SAVE_ENCODE = true;

    // 数据存储根
    protected static GameDataController m_sInstance = null;

    // 存档文件名
    static private readonly string SAVE_FILE_NAME = "/mt.d0";
    static private readonly string SAVE_FILE_NAME_BAK = "/mt.d1";

    private GameDataController()
    {

    }

    /// <summary>
    /// Creation is not guarded by a lock.
    /// </summary>
    public static GameDataController GetInstance()
    {
        if (m_sInstance == null)
            m_sInstance = new GameDataController();
        return m_sInstance;
    }

    //存储用户账户信息
    public bool SaveToFile(bool force)
    {
        // Without force, writes only when ModelInfoBase.Dirty is set. The flag is cleared only
        // after a successful write, so it stays set if the write fails.
        if (force || (ModelInfoBase.Dirty))
        {
            // The backup is refreshed from the old main file first, so it holds the previous save
            // while the new one is written.
            SaveFileBak();
            LitJson.JsonData jdata = Models.GetInstance().GetJsonData();
            string filepath = GetSaveFilePath();
            if (MTUtils.SaveJsonToFile(jdata, filepath, SAVE_ENCODE))
            {
                ModelInfoBase.Dirty = false;
                return true;
            }
        }
        return false;
    }

    public bool SaveFileBak()
    {
        bool bSucc = true;
        string pathOld = GetSaveFilePath();
        string pathBak = GetBakSaveFilePath();
        // With no main file there is nothing to copy, and that still counts as success; only
        // IOException is caught.
        if (System.IO.File.Exists(pathOld))
        {
            try
            {
                System.IO.File.Copy(pathOld, pathBak, true);
            }
            catch (System.IO.IOException e)
            {
                Debug.Log("Save Bak Error:" + e.Message);
                bSucc = false;
            }
        }
        return bSucc;
    }

    public bool LoadSave()
    {
        if (LoadFromFile()) return true;
        return LoadFromDefaultConfig();
    }

    private void UpgradeSaveFile()
    {
        string path = GetSaveFilePath();
        string pathBak = GetBakSaveFilePath();
        string path_old = Application.persistentDataPath + "/data.json";
        string pathBak_old = Application.persistentDataPath + "/data_bak.json";
        // Migration runs only when neither current file exists. Each legacy file that parses is
        // rewritten under the new name in the new format.
        if ((!System.IO.File.Exists(path)) && (!System.IO.File.Exists(pathBak)))
        {
            if (System.IO.File.Exists(path_old))
            {
                LitJson.JsonData _data = MTUtils.LoadJsonFromFile(path_old, false);
                if (_data != null)
                {
                    MTUtils.SaveJsonToFile(_data, path, SAVE_ENCODE);
                }
            }
            if (System.IO.File.Exists(pathBak_old))
            {
                LitJson.JsonData _data = MTUtils.LoadJsonFromFile(pathBak_old, false);
                if (_data != null)
                {
                    MTUtils.SaveJsonToFile(_data, pathBak, SAVE_ENCODE);
                }
            }
        }
        // A legacy file is deleted only once its new counterpart exists, so a failed migration
        // leaves it for the next attempt.
        if (System.IO.File.Exists(path_old) && System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path_old);
        }
        if (System.IO.File.Exists(pathBak_old) && System.IO.File.Exists(pathBak))
        {
            System.IO.File.Delete(pathBak_old);
        }
    }

    protected bool LoadFromFile()
    {
        UpgradeSaveFile();
        string path = GetSaveFilePath();
        string pathBak = GetBakSaveFilePath();
        if (System.IO.File.Exists(path))
        {
            LitJson.JsonData _data = MTUtils.LoadJsonFromFile(path, SAVE_ENCODE);
            // A main file that exists but yields null falls through to the backup.
            if (_data != null)
            {
                Debug.Log("===>Load Local Save!!!");
                Models.GetInstance().InitWithJson(_data);
                CheckSaveUid();
                return true;
            }
        }
        if (System.IO.File.Exists(pathBak))
        {
            LitJson.JsonData _data = MTUtils.LoadJsonFromFile(pathBak, SAVE_ENCODE);
            if (_data != null)
            {
                Debug.Log("===>Load Local Bak Save:");
                Models.GetInstance().InitWithJson(_data);
                CheckSaveUid();
                return true;
            }
        }
        Debug.Log("Local Save Not Found");
        return false;
    }

    protected bool LoadFromDefaultConfig()
    {
        // Reached only when neither save file loaded.
        LitJson.JsonData _data = Configures.ParseConfigure("config_default.json");
        Debug.Log("===>Use Default Save!!!");
        if (_data != null)
        {
            Models.GetInstance().InitWithJson(_data);
            CheckSaveUid();
            return true;
        }
        Debug.LogError("Default Save Error");
        return false;
    }

    protected void CheckSaveUid()
    {
        if (string.IsNullOrEmpty(Models.GetInstance().GetSaveFileId()))
        {
            // Builds an id from the current Unix time in milliseconds and a number from
            // MTUtils.Random, both in upper-case hex and joined by a dash. A random 12345678, for
            // example, becomes BC614E.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            Int64 time = Convert.ToInt64(ts.TotalMilliseconds);
            string suid1 = string.Format("{0:X}", time);
            string suid2 = string.Format("{0:X}", MTUtils.Random(10000000, 99999999));
            string uid = suid1 + "-" + suid2;

            Models.GetInstance().SetSaveFileId(uid);
        }
    }

    protected string GetSaveFilePath()
    {
        return Application.persistentDataPath + SAVE_FILE_NAME;
    }

    protected string GetBakSaveFilePath()
    {
        return Application.persistentDataPath + SAVE_FILE_NAME_BAK;
    }

    public void RemoveSave()
    {
        // Deletes both files; the models already in memory are left as they are.
        string path = GetSaveFilePath();
        string pathBak = GetBakSaveFilePath();
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
            Debug.Log("===>Remove Save:" + path);
        }
        if (System.IO.File.Exists(pathBak))
        {
            System.IO.File.Delete(pathBak);
            Debug.Log("===>Remove Bak Save:" + pathBak);
        }
    }
}
