/// <summary>
/// Base of the models that load and save one kind of data through the save file, under one key.
/// </summary>
public class SaveFileModel<T> : IEzSaver where T : new()
{
    readonly string _fileName;

    protected SaveFileModel(string fileName)
    {
        _fileName = fileName;
    }

    public virtual Promise<T> LoadData()
    {
        Promise<T> promise = new Promise<T>();
        promise.Resolve(this.ReadFromFile<T>(_fileName));
        return promise;
    }

    public void SaveData(T data)
    {
        this.WriteToFile(data, _fileName);
    }
}
