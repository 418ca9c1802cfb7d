/*
 * Adds save and load extension methods on IEzSaver that go through FileHelper's master file.
 * ReadFromFile turns each failed read into a fresh new T() and repairs some causes on the way. A
 * private queue runs WaitCallback work items one at a time on a separate thread. StopSaving aborts
 * that thread and empties the queue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Runtime;
using System.Threading;

public static class EzSaverExtension
{
    /// <summary>
    /// One queued job: the callback and the argument it is invoked with.
    /// </summary>
    class Work
    {
        public WaitCallback callback;
        public object parameter;
    }

    class WriteToFileData
    {
        public string fileName;
        public object obj;
        public WriteToFileData(string FileName, object Obj)
        {
            fileName = FileName;
            obj = Obj;
        }
    }


    /// <summary>
    /// The queue is shared by the threads that enqueue and the watcher thread. A job stays at the
    /// head until its callback returns.
    /// </summary>
    static Queue<Work> works = new Queue<Work>();
    static Thread Watcher;
    /// <summary>
    /// The object is written on the calling thread straight through WriteToMasterFile; the queue is
    /// not used.
    /// </summary>
    public static void WriteToFile<T>( this IEzSaver myInterface , T obj, string fileName, bool syncSaving = false ) where T : new()
    {
        FileHelper.WriteToMasterFile(obj, fileName);
    }

    /// <summary>
    /// Data must be a WriteToFileData. On a missing folder it creates DataPath and retries once,
    /// and a second failure reaches WorkWatcher, which logs it.
    /// </summary>
    static void WriteToFilee<T>(object Data)
    {
        WriteToFileData data = (WriteToFileData)Data;
        try
        {
            FileHelper.WriteToMasterFile(FileHelper.ConvertToJson<T>(data.obj), data.fileName);
            
        }
        catch (DirectoryNotFoundException )
        {
            Directory.CreateDirectory(FileHelper.DataPath);
            FileHelper.WriteToMasterFile(FileHelper.ConvertToJson<T>(data.obj), data.fileName);
        }
    }

    /// <summary>
    /// Every caught failure returns new T(). A missing folder creates DataPath first. A
    /// cryptographic error deletes the master file so later reads start empty. A "Disk full"
    /// message on Android also shows a toast.
    /// </summary>
    public static T ReadFromFile<T>( this IEzSaver myInterface, string fileName) where T : new()
    {
        try
        {
            return FileHelper.ReadFromMasterFile<T>(fileName);
        }
        catch (FileNotFoundException)
        {
            return new T();
        }
        catch (System.IO.IsolatedStorage.IsolatedStorageException)
        {
            return new T();
        }
        catch (DirectoryNotFoundException)
        {
            Directory.CreateDirectory(FileHelper.DataPath);
            return new T();
        }
        catch (System.Security.Cryptography.CryptographicException ex)
        {
            Debug.LogError(ex.Message);
            FileHelper.DeleteMasterFile();
            return new T();
        }
        catch (Exception ex)
        {
            if (ex.Message.Contains("Disk full") && Application.platform == RuntimePlatform.Android)
                AndroidHelper.Instance.Toast("Disk full");
            Debug.LogError(ex.Message);
            return new T();
        }
    }

    /// <summary>
    /// This aborts a live watcher, then clears pending jobs, and swallows any exception either step
    /// throws.
    /// </summary>
    public static void StopSaving()
    {
        try
        {
            if (Watcher != null && Watcher.IsAlive)
                Watcher.Abort();
            works.Clear();
        }
        catch { }
    }
    public static void UpdateSingletonsData()
    {

    }

    static void QueueWork(WaitCallback callback, object arg)
    {
        works.Enqueue(new Work() { callback = callback, parameter = arg });

        // A new watcher starts when this job is alone in the queue or the old thread has ended.
        // With [A] running, enqueuing B gives Count 2 on a live thread, so B runs on the existing
        // thread.
        if (works.Count == 1 || !Watcher.IsAlive)
        {
            // The ThreadStart delegate is created once and reused for every new watcher thread.
            if (watcherThreadStart == null)
                watcherThreadStart = new ThreadStart(() => { WorkWatcher(); });
            Watcher = new Thread(watcherThreadStart);
            Watcher.Start();
        }
    }

    static ThreadStart watcherThreadStart;

    static void WorkWatcher()
    {
        while (works.Count > 0)
        {
            // The job is only peeked, so Count stays at least 1 while it runs. This keeps
            // QueueWork from starting a second watcher mid-job.
            Work w = works.Peek();
            try
            {
                w.callback(w.parameter);
            }
            catch (Exception ex)
            {
                // A failing job is logged and then removed as usual, so the loop goes on with the
                // next one.
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            }
            works.Dequeue();
        }
    }
}
