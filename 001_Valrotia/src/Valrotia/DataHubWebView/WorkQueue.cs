/*
 * Paces deferred UI work. Items wait in a FIFO queue, and each DispatcherTimer tick takes up to
 * WorkItemsPerTimerTick of them and posts each action to its target object's dispatcher. When the
 * timer finds the queue empty, it stops itself and sets a flag, and the next Enqueue uses that
 * flag to restart it. An explicit Stop clears the flag, so only Start resumes work. The queue has
 * no locking and is meant to be used from the thread that owns the timer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
  public partial class WorkQueue
  {
    public partial class WorkItem
    {
      public DependencyObject TargetObject;
      public Action Action;
      public string ObjectId;
      public string Purpose;

      public WorkItem(DependencyObject targetObject, Action action)
        : this(targetObject, action, null, null)
      {
      }

      public WorkItem(DependencyObject targetObject, Action action, string objectId, string purpose)
      {
        TargetObject = targetObject;
        Action = action;
        ObjectId = objectId;
        Purpose = purpose;
      }

      /// <summary>
      /// The doubled braces in the format string print literal braces, giving for example
      /// "TargetObject: box1 {TextBox}, Purpose: layout".
      /// </summary>
      public override string ToString()
      {
        return 
          string.Format("TargetObject: {0} {{{1}}}, Purpose: {2}", 
          ObjectId, TargetObject.GetType().Name, Purpose);
      }
    }

    string m_Purpose;
    Queue<WorkItem> m_Queue;
    DispatcherTimer m_WorkQueueTimer;
    int m_TimerInterval;
    /// <summary>
    /// This is true only when the timer stopped itself on an empty queue. That is the one case
    /// where Enqueue may restart the timer.
    /// </summary>
    bool m_TimerStoppedDueToEmptyQueue;
    public int WorkItemsPerTimerTick;

    /// <summary>
    /// A queue for one purpose whose timer does WorkItemsPerTimerTick items (one at first) every
    /// timerInterval milliseconds. The timer is idle, as after running dry, until work arrives.
    /// </summary>
    public WorkQueue(string purpose, int timerInterval)
    {
      m_Purpose = purpose;
      m_TimerInterval = timerInterval;
      m_Queue = new Queue<WorkItem>();
      WorkItemsPerTimerTick = 1;
      m_WorkQueueTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timerInterval) };
      m_WorkQueueTimer.Tick += WorkQueue_Tick;
      // Starting as true lets the first Enqueue start the timer without a call to Start.
      m_TimerStoppedDueToEmptyQueue = true;
    }

    public void Start()
    {
      m_WorkQueueTimer.Start();
    }

    public void Stop()
    {
      // Clearing the flag keeps Enqueue from restarting a queue that was stopped on purpose.
      m_TimerStoppedDueToEmptyQueue = false;
      m_WorkQueueTimer.Stop();
    }

    public void Enqueue(WorkItem workItem)
    {
      if (workItem != null)
      {
        m_Queue.Enqueue(workItem);

        // A count of one means the queue was empty just before, which is the only time the timer
        // could have stopped itself.
        if (m_Queue.Count == 1)
        {
          if (m_TimerStoppedDueToEmptyQueue)
          {
            m_TimerStoppedDueToEmptyQueue = false;
            m_WorkQueueTimer.Start();
          }
        }
      }
    }

    void WorkQueue_Tick(object sender, EventArgs e)
    {
      // Do lots of work, or not a lot
      for (int i = 0; i < WorkItemsPerTimerTick; i++)
      {
        // For example, with a per-tick count of 3 and 2 items waiting, two items are posted, and
        // the third pass finds the queue empty and stops the timer.
        if (m_Queue.Count == 0)
        {
          m_TimerStoppedDueToEmptyQueue = true;
          m_WorkQueueTimer.Stop();
          return;
        }

        DoWork();
      }
    }

    void DoWork()
    {
      WorkItem workItem = m_Queue.Dequeue();
      // Enqueue already drops null items, but an item with no target or action is discarded here
      // without running.
      if (workItem == null || workItem.TargetObject == null || workItem.Action == null)
        return;

      // BeginInvoke only posts the action, so it runs later on the target's dispatcher, not during
      // this tick.
      workItem.TargetObject.Dispatcher.BeginInvoke(workItem.Action);
    }

    public void Clear()
    {
      // The timer keeps running, so its next tick finds the queue empty and stops it with the flag
      // set.
      m_Queue.Clear();
    }
  }
}
