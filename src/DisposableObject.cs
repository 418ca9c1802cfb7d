/*
 * Counts in the file FileName how many times this object has awakened, and destroys the object in
 * Awake once the stored count has reached UseChance.
 */
using UnityEngine;

public class DisposableObject : MonoBehaviour, IEzSaver
{
    public string FileName = "IMPORTANT!";
    public int UseChance = 1;

    private Data _data;

    private void Awake()
    {
        Load();

        // The early return skips the save, so the stored count stops at UseChance; with UseChance
        // 1, the first Awake saves 1 and every later one destroys the object.
        if (_data.useCount >= UseChance)
        {
            Destroy(gameObject);
            return;
        }

        _data.useCount++;
        Save();
    }

    private void Save()
    {
        this.WriteToFile(_data, FileName, false);
    }

    private void Load()
    {
        _data = this.ReadFromFile<Data>(FileName);
    }

    [System.Serializable]
    public class Data
    {
        public int useCount = 0;
    }
}
