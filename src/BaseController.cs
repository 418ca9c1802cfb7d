using System;

/// <summary>
/// Base of the controllers that own one kind of saved data: the model loads it into the promise,
/// and InformAll hands it to the views once it is there.
/// </summary>
public abstract class BaseController<T> where T : class
{
    protected Promise<T> promise;

    public T Data { get; set; }

    public event Action<T> OnDataChanged;

    public void InformAll()
    {
        promise.Done(data =>
        {
            if (Data == null)
                Data = data;
            if (OnDataChanged != null)
                OnDataChanged(Data);
        });
    }
}
