/*
 * Relays bytes between two serial ports, a host side and a device side, and logs the traffic.
 * StartListening opens both ports and starts two reader threads; each reads its own port, queues a
 * time-stamped copy of each chunk and forwards the bytes to the other port. A third thread drains
 * the queue and merges consecutive chunks from one port into a single log entry. The threads share
 * the ports, the queue, the stopwatch and two flags: programmIsTerminated ends a session in order
 * through StopListening, while errorOccured, set by a thread that fails, is polled by a form timer
 * that then stops the session and reports the ErrorOccured state.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalordriver.ApplicationCommons.Application.States;
using com.aldalin.brasalordriver.COMPortSniffer.Classes.Settings;
using Timer = System.Windows.Forms.Timer;

namespace com.aldalin.brasalordriver.COMPortSniffer.Classes.Domain
{
    public class ApplicationManager : IDisposable
    {
        #region Members

        /// <summary>
        /// Polled every 50 ms on the thread that runs the message loop; its tick is the only place
        /// that turns an errorOccured flag raised on a worker thread into a stop and the
        /// ErrorOccured state.
        /// </summary>
        private readonly Timer errorMonitorTimer;

        /// <summary>
        /// All three worker threads read this as their loop condition; StartListening sets it false
        /// and StopListening sets it true before the joins.
        /// </summary>
        protected bool programmIsTerminated;
        /// <summary>
        /// Set true by any worker thread, or by a failing start or stop; the worker loops end on it
        /// and the timer tick reacts to it, and StartListening clears it before a new session.
        /// </summary>
        protected bool errorOccured;

        #endregion

        #region Properties

        protected SerialPort HostSerialPort { get; set; }
        protected SerialPort DeviceSerialPort { get; set; }
        /// <summary>
        /// Handoff between the two reader threads, which enqueue, and the log writer thread, which
        /// dequeues; a ConcurrentQueue lets them share it without locks.
        /// </summary>
        protected ConcurrentQueue<ComPortData> CatchedData { get; set; }
        /// <summary>
        /// Started when a session starts, so each chunk's TimeMark is the time since session start;
        /// the log writer also uses it to time idle gaps.
        /// </summary>
        protected Stopwatch StopwatchTimer { get; set; }
        protected Thread HostThread { get; set; }
        protected Thread DeviceThread { get; set; }
        protected Thread LogWriter { get; set; }

        #endregion

        #region State

        public ApplicationState CurrentState { get; private set; }

        public event EventHandler StateChanged;

        /// <summary>
        /// StateChanged is raised synchronously on the calling thread: the message-loop thread for
        /// the timer tick, or whichever thread calls StartListening or StopListening.
        /// </summary>
        protected void SetCurrentState(ApplicationState value)
        {
            CurrentState = value;
            RaiseStateChanged();
        }

        private void RaiseStateChanged()
        {
            // Copying the delegate first means a handler removed after the null check cannot turn
            // the call into a null reference.
            EventHandler e = StateChanged;
            if (e != null)
            {
                e(this, EventArgs.Empty);
            }
        }
        #endregion

        public ApplicationManager()
        {
            // Created but not started here; StartListening starts it, and StopListening or the
            // tick itself stops it.
            errorMonitorTimer = new Timer
                                    {
                                        Interval = 50
                                    };
            errorMonitorTimer.Tick += delegate (object sender, EventArgs args)
                                          {
                                              if (errorOccured)
                                              {
                                                  errorMonitorTimer.Stop();
                                                  Log.Info("Во время сессии логирования возникла ошибка - подробности в error логе приложения. Дата и время обнаружения: {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffff"));
                                                  Log.Debug("Во время сессии логирования возникла ошибка - подробности в error логе приложения.");
                                                  // StopListening sets the Stopped state and the next
                                                  // line overwrites it, so after a failure the state
                                                  // left is ErrorOccured.
                                                  this.StopListening();
                                                  SetCurrentState(ApplicationState.ErrorOccured);
                                              }
                                          };
        }

        /// <summary>
        /// Calls Dispose when the object is collected without an explicit Dispose.
        /// </summary>
        ~ApplicationManager()
        {
            Dispose();
        }

        #region Methods

        public void StartListening()
        {
            if (CurrentState.Started())
            {
                return;
            }

            try
            {
                Log.Info("Начинаем сессию логирования. Дата и время запуска: {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffff"));

                // The timer starts before anything can fail, so an exception caught below, which
                // only sets errorOccured, still leads to a stop on the next tick.
                this.errorMonitorTimer.Start();
                SetCurrentState(ApplicationState.Starting);

                this.programmIsTerminated = false;
                this.errorOccured = false;

                // Leftovers of an earlier session, for example one that ended on an error, are
                // released first so the ports can be reopened and fresh threads created; each
                // Deinitialize does nothing when its property is null.
                DeinitializeHostSerialPort();
                DeinitializeDeviceSerialPort();
                DeinitializeCatchedData();
                DeinitializeStopwatchTimer();
                DeinitializeHostThread();
                DeinitializeDeviceThread();
                DeinitializeLogWriterThread();

                // Ports, queue and stopwatch must all exist before any thread starts, because each
                // thread uses them from its first iteration.
                InitializeHostSerialPort();
                InitializeDeviceSerialPort();
                InitializeCatchedData();
                InitializeStopwatchTimer();
                InitializeHostThread();
                InitializeDeviceThread();
                InitializeLogWriterThread();

                HostThread.Start();
                DeviceThread.Start();
                LogWriter.Start();

                // Started is set only after all three threads run; if a step above throws, the
                // state stays Starting until the timer tick reacts.
                SetCurrentState(ApplicationState.Started);
            }
            catch (Exception e)
            {
                Log.Error(e);
                this.errorOccured = true;
            }
        }

        public void StopListening()
        {
            if (CurrentState.Stopped())
            {
                return;
            }

            try
            {
                SetCurrentState(ApplicationState.Stopping);

                // The reader threads see this after at most one read timeout (100 ms by default)
                // and leave their loops; the log writer keeps going until both have ended and the
                // queue is empty.
                this.programmIsTerminated = true;

                // Joins run in this order so the log writer, which waits for both readers, ends
                // last; after its Join nothing uses the queue any more and it can be released.
                if (HostThread != null)
                {
                    HostThread.Join();
                }

                if (DeviceThread != null)
                {
                    DeviceThread.Join();
                }
                
                if (LogWriter != null)
                {
                    LogWriter.Join();
                }

                // The joins above have already ended the threads, so the thread deinitializers
                // here only drop the references.
                DeinitializeHostSerialPort();
                DeinitializeDeviceSerialPort();
                DeinitializeCatchedData();
                DeinitializeStopwatchTimer();
                DeinitializeHostThread();
                DeinitializeDeviceThread();
                DeinitializeLogWriterThread();

                SetCurrentState(ApplicationState.Stopped);
                errorMonitorTimer.Stop();

                Log.Info("Завершили сессию логирования. Дата и время остановки: {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffff"));
            }
            catch (Exception e)
            {
                Log.Error(e);
                this.errorOccured = true;
            }
        }

        private void InitializeHostSerialPort()
        {
            HostSerialPort = new SerialPort
            {
                PortName = ApplicationSettings.Default.HostCOMPortName,
                BaudRate = ApplicationSettings.Default.HostBaudRate,
                ReadTimeout = ApplicationSettings.Default.HostReadTimeout,
                WriteTimeout = ApplicationSettings.Default.HostWriteTimeout
            };

            // Open throws when the named port cannot be opened, for example when it is missing or
            // in use; StartListening catches that and sets errorOccured.
            HostSerialPort.Open();
        }

        /// <summary>
        /// Can be called repeatedly: the null check and the reset to null make a second call do
        /// nothing.
        /// </summary>
        private void DeinitializeHostSerialPort()
        {
            if (HostSerialPort != null)
            {
                if (HostSerialPort.IsOpen)
                {
                    HostSerialPort.Close();
                }

                HostSerialPort.Dispose();
                HostSerialPort = null;
            }
        }

        private void InitializeDeviceSerialPort()
        {
            // Unlike the host port, the device port takes DtrEnable from the settings; the host
            // port keeps the SerialPort default.
            DeviceSerialPort = new SerialPort
            {
                PortName = ApplicationSettings.Default.DeviceCOMPortName,
                BaudRate = ApplicationSettings.Default.DeviceBaudRate,
                DtrEnable = ApplicationSettings.Default.DeviceDtrEnable,
                ReadTimeout = ApplicationSettings.Default.DeviceReadTimeout,
                WriteTimeout = ApplicationSettings.Default.DeviceWriteTimeout
            };

            DeviceSerialPort.Open();
        }

        private void DeinitializeDeviceSerialPort()
        {
            if (DeviceSerialPort != null)
            {
                if (DeviceSerialPort.IsOpen)
                {
                    DeviceSerialPort.Close();
                }

                DeviceSerialPort.Dispose();
                DeviceSerialPort = null;
            }
        }

        private void InitializeStopwatchTimer()
        {
            StopwatchTimer = new Stopwatch();
            StopwatchTimer.Start();
        }

        private void DeinitializeStopwatchTimer()
        {
            if (StopwatchTimer != null)
            {
                if (StopwatchTimer.IsRunning)
                {
                    StopwatchTimer.Stop();
                }

                StopwatchTimer = null;
            }
        }
        
        private void InitializeCatchedData()
        {
            CatchedData = new ConcurrentQueue<ComPortData>();
        }

        private void DeinitializeCatchedData()
        {
            // Only the reference is dropped; any chunks still in the queue go with it.
            CatchedData = null;
        }

        private void InitializeHostThread()
        {
            HostThread = new Thread(() =>
                                   {
                                       while (!programmIsTerminated && !errorOccured)
                                       {
                                           int received = 0;
                                           try
                                           {
                                               // A new buffer per read is needed because the queued
                                               // ComPortData keeps a reference to it; reusing one
                                               // array would let the next read overwrite bytes the
                                               // log writer has not logged yet.
                                               byte[] buffer = new byte[1024];
                                               // Blocks for up to HostReadTimeout; the read's
                                               // TimeoutException is expected and swallowed so the
                                               // loop can re-check the stop flags. A write that
                                               // times out is an error, as the chunk is lost.
                                               received = HostSerialPort.Read(buffer, 0, 1024);
                                               // Taken after Read returns, so the mark is when the
                                               // chunk arrived rather than when the read began.
                                               TimeSpan mark = StopwatchTimer.Elapsed;
                                               
                                               if (received > 0)
                                               {
                                                   // Buffer always holds 1024 bytes and Received says
                                                   // how many are valid, for example 7 when Read
                                                   // returned 7, so consumers must use only the first
                                                   // Received bytes.
                                                   CatchedData.Enqueue(new ComPortData
                                                                       {
                                                                           Source = HostSerialPort.PortName,
                                                                           TimeMark = mark,
                                                                           Buffer = buffer,
                                                                           Received = received
                                                                       });

                                                   // A failure of this write, timeout included, is
                                                   // caught below as an error, because received is
                                                   // already above zero.
                                                   DeviceSerialPort.Write(buffer, 0, received);
                                               }
                                           }
                                           catch (TimeoutException) when (received == 0) { }
                                           catch (Exception e)
                                           {
                                               Log.Error(e);
                                               this.errorOccured = true;
                                           }
                                       }
                                   });
        }

        /// <summary>
        /// Abort is reached only if the thread is still alive, which after a Join in StopListening
        /// happens only on the restart path.
        /// </summary>
        private void DeinitializeHostThread()
        {
            if (HostThread != null)
            {
                if (HostThread.IsAlive)
                {
                    HostThread.Abort();
                }

                HostThread = null;
            }
        }

        private void InitializeDeviceThread()
        {
            // Mirror of the host loop: bytes read from the device port are queued under the device
            // port name and written to the host port, with the same buffer and timeout rules.
            DeviceThread = new Thread(() =>
                                      {
                                          while (!programmIsTerminated && !errorOccured)
                                          {
                                              int received = 0;
                                              try
                                              {
                                                  byte[] buffer = new byte[1024];
                                                  received = DeviceSerialPort.Read(buffer, 0, 1024);
                                                  TimeSpan mark = StopwatchTimer.Elapsed;
                                                  
                                                  if (received > 0)
                                                  {
                                                      CatchedData.Enqueue(new ComPortData
                                                      {
                                                          Source = DeviceSerialPort.PortName,
                                                          TimeMark = mark,
                                                          Buffer = buffer,
                                                          Received = received
                                                      });

                                                      HostSerialPort.Write(buffer, 0, received);
                                                  }
                                              }
                                              catch (TimeoutException) when (received == 0) { }
                                              catch (Exception e)
                                              {
                                                  Log.Error(e);
                                                  this.errorOccured = true;
                                              }
                                          }
                                      });
        }

        /// <summary>
        /// Dropping the reference lets the next StartListening create a new thread, since a Thread
        /// that has ended cannot be started again.
        /// </summary>
        private void DeinitializeDeviceThread()
        {
            if (DeviceThread != null)
            {
                if (DeviceThread.IsAlive)
                {
                    DeviceThread.Abort();
                }

                DeviceThread = null;
            }
        }

        private void InitializeLogWriterThread()
        {
            LogWriter = new Thread(() =>
                                   {
                                       // A zero TimeSpan means no idle period is being timed;
                                       // otherwise it holds the stopwatch time of the first empty
                                       // poll.
                                       TimeSpan last = new TimeSpan();
                                       // Collects consecutive chunks from one port until a chunk
                                       // from another port arrives or the traffic goes idle.
                                       LogItem buildingLogItem = null;

                                       // On a stop the chunks still queued, and those the
                                       // reader threads hand in before they end, are logged
                                       // before the thread ends.
                                       while ((!programmIsTerminated || HostThread.IsAlive || DeviceThread.IsAlive || !CatchedData.IsEmpty) && !errorOccured)
                                       {
                                           try
                                           {
                                               ComPortData data;
                                               if (!CatchedData.TryDequeue(out data))
                                               {
                                                   TimeSpan current = StopwatchTimer.Elapsed;

                                                   if (last == new TimeSpan())
                                                   {
                                                       last = current;
                                                   }
                                                   else
                                                   {
                                                       // Example with the default 500 ms: the queue is
                                                       // first found empty at 10.0 s, polls follow every
                                                       // 100 ms, and at about 10.6 s the gap exceeds 500
                                                       // ms, so the pending item is logged and timing
                                                       // restarts.
                                                       if (current.Subtract(last).TotalMilliseconds > ApplicationSettings.Default.LastMessageWritingTimeout)
                                                       {
                                                           if (buildingLogItem != null)
                                                           {
                                                               Log.Info(buildingLogItem.BuildLogMessage());
                                                               buildingLogItem = null;
                                                           }

                                                           last = new TimeSpan();
                                                       }
                                                   }

                                                   // Sleeping only when the queue is empty keeps the
                                                   // thread from spinning while bursts are still
                                                   // drained as fast as they arrive.
                                                   Thread.Sleep(100);
                                               }
                                               else
                                               {
                                                   // Each new chunk cancels the idle timing, so an item
                                                   // is written for idleness only after a full quiet
                                                   // period.
                                                   last = new TimeSpan();

                                                   // Example: chunks host, host, device give one item
                                                   // for the two host chunks, logged when the device
                                                   // chunk arrives, and a new item started from the
                                                   // device chunk.
                                                   if (buildingLogItem == null || buildingLogItem.HasAnotherSource(data.Source))
                                                   {
                                                       if (buildingLogItem != null)
                                                       {
                                                           Log.Info(buildingLogItem.BuildLogMessage());
                                                           buildingLogItem = null;
                                                       }

                                                       buildingLogItem = new LogItem(data);
                                                   }
                                                   else
                                                   {
                                                       buildingLogItem.Add(data);
                                                   }
                                               }
                                           }
                                           catch (Exception e)
                                           {
                                               Log.Error(e);
                                               this.errorOccured = true;
                                           }
                                       }

                                       // Writes the item still being built when the loop ends, on
                                       // a stop or an error, so its chunks are not dropped.
                                       if (buildingLogItem != null)
                                       {
                                           Log.Info(buildingLogItem.BuildLogMessage());
                                           buildingLogItem = null;
                                       }
                                   });
        }

        private void DeinitializeLogWriterThread()
        {
            if (LogWriter != null)
            {
                if (LogWriter.IsAlive)
                {
                    LogWriter.Abort();
                }

                LogWriter = null;
            }
        }
        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            try
            {
                // A running session is stopped first, so the threads end and the pending item is
                // logged before the ports and the queue are released.
                StopListening();
                // After a normal stop these find null properties and do nothing; they matter when
                // StopListening returned early or threw partway.
                DeinitializeHostSerialPort();
                DeinitializeDeviceSerialPort();
                DeinitializeCatchedData();
                DeinitializeStopwatchTimer();
                DeinitializeHostThread();
                DeinitializeDeviceThread();
                DeinitializeLogWriterThread();
                
                errorMonitorTimer.Dispose();
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so a Dispose reached from the finalizer
                // does not raise an exception.
                Log.Error(e);
            }
        }
        #endregion
    }
}
