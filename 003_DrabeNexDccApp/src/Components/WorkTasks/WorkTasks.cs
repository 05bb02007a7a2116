/*
 * Runs the built-in background work tasks. WorkTaskProvider reads the main config's task list and,
 * for each enabled entry, gives the Scheduler a new user-state pull task. The Scheduler keeps one
 * TaskJob per work name, each wrapping an unstarted Task that calls the executor, and starts all
 * of them in Start. Separately, the provider keeps named tasks whose completion event callers
 * subscribe to through RegisterTaskEvent. Dispose on either class releases the tasks and empties
 * the dictionaries.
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
                // called.
                job.Task = new Task(() =>
                {
                    excutor.Do();
                    Task.Delay(w.Seconds * 1000);
                });
                jobers.Add(w.WorkName, job);
            }
        }

        /// <summary>
        /// 注销资源
        /// </summary>
        public void Dispose()
        {
            foreach (var item in jobers)
            {
                // Each job's task is disposed before the dictionary is cleared, so the scheduler
                // holds no jobs afterwards.
                item.Value.Task?.Dispose();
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
            this.scheduler.Start();

            foreach (var wk in SELBETROEnviroment.MainConfig.WorkTasks)
            {
                // Only entries whose State is true get a scheduled job.
                if (wk.State)
                {
                    AddTaskSchedule(wk);
                }
            }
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
            // Every enabled entry gets its own UserStatePullTask, whatever its Module is, so each
            // entry keeps separate error counters.
            IWorkTask excutor = new Impls.UserStatePullTask();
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
