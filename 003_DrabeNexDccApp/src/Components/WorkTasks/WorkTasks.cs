/*
 * Runs the built-in background work tasks. WorkTaskProvider reads the main config's task list and,
 * for each enabled entry, gives the Scheduler the registered user-state pull task. The Scheduler
 * keeps one TaskJob per work name, each wrapping an unstarted Task that calls the executor at the
 * entry's interval, and starts all of them in Start. The provider keeps the named tasks whose
 * completion event callers subscribe to through RegisterTaskEvent. Dispose on either class stops
 * and releases the tasks and empties the dictionaries.
 */
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using System.Net.Http.Headers;

namespace DrabeNex.DccApp.Components.WorkTasks
{
    /// <summary>
    /// 任务调度器
    /// </summary>
    public class Scheduler : IDisposable
    {
        /// <summary>
        /// 任务调度字典
        /// </summary>
        private Dictionary<string, TaskJob> jobers = new Dictionary<string, TaskJob>();

        /// <summary>Stops the jobs' loops.</summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// 添加任务调度
        /// </summary>
        /// <param name="w"></param>
        /// <param name="excutor"></param>
        public void AddTask(WorkTaskConfig w, IWorkTask excutor)
        {
            // The work name is the key, so a second config with the same name is ignored and the
            // first executor stays.
            if (!jobers.ContainsKey(w.WorkName))
            {
                var job = new TaskJob(w);
                // The task is created cold with new Task, so nothing runs until Scheduler.Start is
                // called; it then runs the executor every w.Seconds until Dispose.
                job.Task = new Task(() =>
                {
                    while (!_cts.IsCancellationRequested)
                    {
                        excutor.Do().Wait();
                        _cts.Token.WaitHandle.WaitOne(w.Seconds * 1000);
                    }
                }, TaskCreationOptions.LongRunning);
                jobers.Add(w.WorkName, job);
            }
        }

        /// <summary>
        /// 注销资源
        /// </summary>
        public void Dispose()
        {
            _cts.Cancel();
            foreach (var item in jobers)
            {
                // Each finished job's task is disposed before the dictionary is cleared, so the
                // scheduler holds no jobs afterwards; one still in its request ends on its own.
                if (item.Value.Task?.IsCompleted == true) item.Value.Task.Dispose();
            }
            jobers.Clear();
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            // Starts only the jobs that are in the dictionary at the moment of the call.
            foreach (var item in jobers)
            {
                item.Value.Task?.Start();
            }
        }
    }

    /// <summary>
    /// 任务
    /// </summary>
    public class TaskJob
    {
        public TaskJob(WorkTaskConfig config)
        {
            Config = config;
        }

        /// <summary>
        /// 任务配置
        /// </summary>
        public WorkTaskConfig Config { get; set; }

        /// <summary>
        /// 任务
        /// </summary>
        public Task Task { get; set; }
    }

    /// <summary>
    /// 程序内置工作任务提供器
    /// </summary>
    public class WorkTaskProvider
    {
        /// <summary>
        /// 资源调度器
        /// </summary>
        private Scheduler scheduler;

        /// <summary>
        /// 工作任务
        /// </summary>
        private Dictionary<string, IWorkTask> _tasks = new Dictionary<string, IWorkTask>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 启动
        /// </summary>
        public void Start()
        {
            this.scheduler = new Scheduler();

            foreach (var wk in SELBETROEnviroment.MainConfig.WorkTasks)
            {
                // Only entries whose State is true get a scheduled job.
                if (wk.State)
                {
                    AddTaskSchedule(wk);
                }
            }
            this.scheduler.Start();
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
            this.scheduler?.Dispose();
            this._tasks.Clear();
        }

        /// <summary>
        /// 添加任务调度
        /// </summary>
        /// <param name="w"></param>
        private void AddTaskSchedule(WorkTaskConfig w)
        {
            // Every enabled entry, whatever its Module is, runs the registered user-state pull
            // task, whose subscribers get its results (a fresh one when none is registered).
            IWorkTask excutor = _tasks.Values.OfType<Impls.UserStatePullTask>().FirstOrDefault() ?? new Impls.UserStatePullTask();
            scheduler?.AddTask(w, excutor);
        }

        /// <summary>
        /// 注册任务委托事件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="task"></param>
        /// <param name="eventDelgate"></param>
        public void RegisterTaskEvent(string name, IWorkTask task, Action<AjaxResult> eventDelgate)
        {
            // Names are compared case-insensitively. A repeated name is ignored, and its delegate
            // is then not attached to any task.
            if (!_tasks.ContainsKey(name))
            {
                task.OnTaskCompleted += eventDelgate;
                _tasks.Add(name, task);
            }
        }
    }
}
