/*
 * Holds the HasRated, errorCount and FirstRun flags in a private Data object, which is loaded from
 * Menu.data when Instance is first read. The properties only touch that in-memory copy; nothing
 * reaches the disk until SaveDataToFile is called, and UpdateData reloads the file, dropping any
 * unsaved changes.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

internal class MenusData : DataBasedSingleton, IEzSaver
{
    private static MenusData m_Instance;

    public static MenusData Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new MenusData();
            }
            return m_Instance;
        }

        private set
        {
            m_Instance = value;
        }
    }

    public bool HasRated
    {
        get
        {
            return data.HasRated;
        }
        set
        {
            data.HasRated = value;
        }
    }

    /// <summary>
    /// HttpPostResponseData sets this to 0 and saves the file every time one is built.
    /// </summary>
    public int errorCount
    {
        get
        {
            return data.errorCount;
        }
        set
        {
            data.errorCount = value;
        }
    }

    public bool FirstRun
    {
        get
        {
            return data.FirstRun;
        }
        set
        {
            data.FirstRun = value;
        }
    }

    private Data data;
    public MenusData()
    {
        data = EzSaverExtension.ReadFromFile<Data>(null, "Menu.data");
    }

    public override void UpdateData()
    {
        data = EzSaverExtension.ReadFromFile<Data>(null, "Menu.data");
    }

    public void SaveDataToFile()
    {
        this.WriteToFile(data, "Menu.data");
    }

    class Data
    {
        public bool HasRated;
        public int errorCount;
        public bool FirstRun;
    }
}
