/*
 * Runs a caller's work delegate on a BackgroundWorker thread and forwards every result it reports
 * to the ReportResult delegate through the worker's ProgressChanged event. Start builds a new
 * BackgroundWorker on each call. When the run ends, the completion handler disposes that worker,
 * sets the shared finished flag and then invokes the optional Completed callback. Wait blocks the
 * calling thread by polling that flag until it becomes true.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace PribeDex.Interop.StruXml.Revit
{
    public class AsyncWorker<TArgument, TResult>
    {
        public delegate void DoWork(TArgument argument, Action<TResult> reportResult);
        public delegate void ReportResult(TResult result);
        public delegate void Completed();

        private readonly DoWork doWork;
        private readonly ReportResult reportResult;
        private readonly Completed completed;
        /// <summary>
        /// Set by OnWorkerCompleted and read by Wait; nothing in this class sets it back to false.
        /// </summary>
        private bool hasFinished = false;

        public AsyncWorker(DoWork doWork, ReportResult reportResult)
        {
            if (doWork == null) throw new ArgumentNullException(nameof(doWork));
            if (reportResult == null) throw new ArgumentNullException(nameof(reportResult));
            this.doWork = doWork;
            this.reportResult = reportResult;
        }

        public AsyncWorker(DoWork doWork, ReportResult reportResult, Completed completed)
        {
            if (doWork == null) throw new ArgumentNullException(nameof(doWork));
            if (reportResult == null) throw new ArgumentNullException(nameof(reportResult));
            if (completed == null) throw new ArgumentNullException(nameof(completed));
            this.doWork = doWork;
            this.reportResult = reportResult;
            this.completed = completed;
        }

        public void Start(TArgument argument)
        {
            var worker = new BackgroundWorker();

            worker.DoWork += (sender, args) =>
            {
                // The work delegate gets a callback instead of returning a value, so it can hand
                // back any number of results while it runs.
                doWork((TArgument)args.Argument, result =>
                {
                    // ReportProgress only works because Start sets WorkerReportsProgress before
                    // RunWorkerAsync. The percentage is not used; the result travels in UserState
                    // and is cast back to TResult by the ProgressChanged handler.
                    worker.ReportProgress(-1, result);
                });
            };

            worker.RunWorkerCompleted += OnWorkerCompleted;

            if (reportResult != null)
            {
                worker.WorkerReportsProgress = true;
                worker.ProgressChanged += (sender, args) =>
                {
                    reportResult((TResult)args.UserState);
                };
            }
            worker.RunWorkerAsync(argument);
        }

        /// <summary>
        /// Sleeps in slices of the given length, 100 ms by default, so it can return up to one
        /// slice after the run ends.
        /// </summary>
        public void Wait(int milliseconds = 100)
        {
            while (!hasFinished) Thread.Sleep(milliseconds);
        }

        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            (sender as BackgroundWorker)?.Dispose();
            // The flag is set before Completed runs, so a Wait loop can return while the callback
            // is still executing.
            hasFinished = true;
            if (completed != null) completed();
        }
    }
}
