using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using System.ComponentModel;

namespace TagTool
{
  /// <summary>
  /// Base for every output: items are queued by callers and handled one at a time on a background
  /// worker.
  /// </summary>
  public abstract class Output : SettingsBase
  {
    /// <summary>
    /// The session count is not serialized, so it restarts at zero on load while the total count
    /// persists.
    /// </summary>
    [XmlIgnore]
    public int SessionDatasetCounter { get; set; } = 0;
    public int TotalDatasetCounter { get; set; } = 0;
    protected BackgroundWorker m_Worker;
    protected Queue<SettingsBase> m_ProcessQueue;
    public SettingsOutput Settings { get; set; }
    public string LastDestination { get; set; }
    public string LastError { get; set; }
    public int QueuedItemCount { get { return m_ProcessQueue != null ? m_ProcessQueue.Count : 0; } }

    public Output()
    {
      m_ProcessQueue = new Queue<SettingsBase>();
      m_Worker = new BackgroundWorker();
      m_Worker.WorkerSupportsCancellation = true;
      m_Worker.DoWork += M_Worker_DoWork;
    }

    private void M_Worker_DoWork(object sender, DoWorkEventArgs e)
    {
      // Items queued while the worker was stopped are dropped on start so stale detections are not
      // sent.
      lock (m_ProcessQueue)
      {
        // remove outdated items
        m_ProcessQueue.Clear();
      }

      while (!m_Worker.CancellationPending)
      {
        // The count is read outside the lock; only the enqueueing threads add items and this loop
        // alone dequeues, so a positive count stays valid until Dequeue.
        while (QueuedItemCount > 0)
        {
          SettingsBase item;
          lock (m_ProcessQueue)
          {
            item = m_ProcessQueue.Dequeue();
          }

          try
          {
            // A failing item is recorded through SetError and the loop moves on to the next item.
            Process(item);
          }
          catch (Exception ex)
          {
            SetError(ex.Message);
          }
        }
        // Polls every 10 ms while idle; cancellation is only checked once the queue is empty.
        Thread.Sleep(10);
      }
    }

    public void StartWorker()
    {
      if (!m_Worker.IsBusy)
        m_Worker.RunWorkerAsync();
    }

    public void StopWorker()
    {
      if (m_Worker.IsBusy && !m_Worker.CancellationPending)
        m_Worker.CancelAsync();
    }

    /// <summary>
    /// Passing null clears the last error without logging.
    /// </summary>
    public void SetError(string error = null)
    {
      LastError = error;
      if (error != null)
        Dbg.Log(Dbg.Level.Warning, this, "Output " + Settings.Name + " with error: " + error);
    }

    public virtual string GetData(string dataFormat, SettingsBase dataItem)
    {
      DataFormat dataInfo = new DataFormat(dataFormat);
      return dataInfo.Process(dataItem, Settings.IgnoreMissingFields);
    }

    /// <summary>
    /// Items for a disabled output are discarded, not kept for later.
    /// </summary>
    public virtual void EnqueueItem(SettingsBase dataItem)
    {
      if (!Settings.Enabled)
        return;

      lock (m_ProcessQueue)
      {
        m_ProcessQueue.Enqueue(dataItem);
      }
    }

    public virtual void EnqueueItem(SettingsBase[] dataItems)
    {
      if (!Settings.Enabled)
        return;

      foreach (SettingsBase item in dataItems)
      {
        EnqueueItem(item);
      }
    }

    public virtual void Process(SettingsBase dataItem)
    {
      Dbg.Log(Dbg.Level.Info, this, "Processing output " + Settings.Name + " with " + dataItem.ToString());
      TotalDatasetCounter++;
      SessionDatasetCounter++;
    }
  }
}
