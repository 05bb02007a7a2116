/*
 * Generic repository over an IDBContextAdapter for one entity type. Reads go straight to the
 * adapter, most wrapped in TimeHelper.Debug with a label naming the entity and specification, and
 * the results are copied into lists. Inserts and updates can be written at once, or queued with
 * BatchInsert and BatchUpdate and applied later by Flush in queue order. Deletes by specification
 * or by id fetch each entity first and remove them one at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    using Utility = DrabeNex.DccCore.Utility;

    public class BaseAccess<T> where T : class, IAggregateRoot, new()
    {
        protected IDBContextAdapter _context;
        /// <summary>
        /// 批处理操作的队列
        /// </summary>
        private ConcurrentQueue<AccessItem<T>> _queue = new ConcurrentQueue<AccessItem<T>>();

        public BaseAccess(IDBContextAdapter dbContext)
        {
            _context = dbContext;
        }

        /// <summary>
        /// Nothing is written here; the item waits in this instance's queue until Flush, so items
        /// queued on another BaseAccess instance are not flushed by this one.
        /// </summary>
        public void BatchInsert(T entity)
        {
            _queue.Enqueue(new AccessItem<T>
            {
                Action = 0,
                CreateTime = DateTime.Now,
                Entity = entity
            });
        }

        /// <summary>
        /// Queued as Action 1, which Flush sends to Update with an empty collection name and false
        /// as the last argument.
        /// </summary>
        public void BatchUpdate(T entity)
        {
            _queue.Enqueue(new AccessItem<T>
            {
                Action = 1,
                CreateTime = DateTime.Now,
                Entity = entity
            });
        }

        public int Count(ISpecification<T> specification)
        {
            // Counts by applying LINQ Count to the adapter's IQueryable for the specification.
            return _context.GetAll(specification).Count();
        }

        public void Delete(T entity, bool flag = false)
        {
            _context.Remove<T>(entity);
        }

        /// <summary>
        /// 使用规约删除
        /// </summary>
        /// <param name="specification"></param>
        public void Delete(ISpecification<T> specification)
        {
            // Loads every match first, then issues one Remove per entity, so N matches cost one
            // query and N deletes; an empty result deletes nothing.
            var entities = GetAll(specification);
            if (entities != null)
            {
                foreach (var item in entities)
                {
                    _context.Remove<T>(item);
                }
            }
        }

        public void Delete(string ids, bool flag = false)
        {
            // ids is comma-separated with no trimming: "a1, b2" looks up "a1" and " b2" with the
            // space kept. Ids not found are skipped silently, and an empty string yields one empty
            // id.
            foreach (string id in ids.Split(','))
            {
                var entity = _context.Get<T>(id);
                if (entity != null)
                {
                    _context.Remove<T>(entity);
                }
            }
        }

        /// <summary>
        /// 将批处理操作队列里面的所有的操作进行处理
        /// </summary>
        public void Flush()
        {
            // Drains until the queue is empty, including items enqueued by other threads
            // meanwhile; items are written in enqueue order, so a BatchInsert followed by a
            // BatchUpdate of the same entity adds before it updates.
            while (_queue.Count > 0)
            {
                AccessItem<T> entity = null;
                // TryDequeue can lose a race to another Flush and return false, leaving entity
                // null, which the check below skips.
                _queue.TryDequeue(out entity);
                if (entity != null)
                {
                    if (entity.Action == 0)
                    {
                        _context.Add<T>(entity.Entity);
                    }
                    else
                    {
                        _context.Update<T>(entity.Entity, "", false);
                    }
                }
            }
        }

        public List<T> GetAll()
        {
            return Utility.TimeHelper.Debug(() =>
            {
                return _context.GetAll<T>().ToList();
            }, "GetAll获取实体" + typeof(T).Name + "耗时：");
        }

        public List<T> GetAll(ISpecification<T> specification)
        {
            return Utility.TimeHelper.Debug(() =>
            {
                return _context.GetAll(specification).ToList();
            }, $"GetAll获取实体{typeof(T).Name}执行{specification}耗时：");
        }

        public List<T> GetAll(ISpecification<T> specification, Expression<Func<T, dynamic>> sortPredicate, SortOrder sortOrder = SortOrder.Ascending, string collectionName = "")
        {
            return Utility.TimeHelper.Debug(() =>
            {
                return _context.GetAll(specification, sortPredicate, sortOrder, collectionName).ToList();
            }, $"GetAll获取实体{typeof(T).Name}执行{specification}耗时：");
        }

        /// <summary>
        /// 使用规约和括的排序进行排序的检索
        /// </summary>
        /// <param name="specification"></param>
        /// <param name="sortPredicate1"></param>
        /// <param name="sortOrder1"></param>
        /// <param name="sortPredicate2"></param>
        /// <param name="sortOrder2"></param>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public List<T> GetAll(ISpecification<T> specification, Expression<Func<T, dynamic>> sortPredicate1, SortOrder sortOrder1, Expression<Func<T, dynamic>> sortPredicate2, SortOrder sortOrder2, string collectionName = "")
        {
            return Utility.TimeHelper.Debug(() =>
            {
                return _context.GetAll(specification, sortPredicate1, sortOrder1, sortPredicate2, sortOrder2, collectionName).ToList();
            }, $"GetAll获取实体{typeof(T).Name}执行{specification}耗时：");
        }

        /// <summary>
        /// 返回上下文
        /// </summary>
        /// <param name="specification"></param>
        /// <returns></returns>
        public IQueryable<T> GetContext(ISpecification<T> specification)
        {
            // Returns the adapter's query without running it, so callers can add further LINQ
            // operators before it executes; no timing label is recorded here.
            return _context.GetAll(specification);
        }

        /// <summary>
        /// 按规约分页获取，同时指定分页信息与排序信息
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="specification"></param>
        /// <param name="sortPredicate"></param>
        /// <param name="sortOrder"></param>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public List<T> GetPage(PageInfo pi, ISpecification<T> specification, Expression<Func<T, dynamic>> sortPredicate, SortOrder sortOrder = SortOrder.Ascending, string collectionName = "")
        {
            return Utility.TimeHelper.Debug(() =>
            {
                // Paging is done by the adapter from pi, and only the requested page is copied
                // into the list.
                return _context.GetPaged(pi, specification, sortPredicate, sortOrder, collectionName).ToList();
            }, $"GetPage获取实体{typeof(T).Name}执行{specification}耗时：");
        }

        /// <summary>
        /// 使用规约和括的排序进行排序的分页检索
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="specification"></param>
        /// <param name="sortPredicate1"></param>
        /// <param name="sortOrder1"></param>
        /// <param name="sortPredicate2"></param>
        /// <param name="sortOrder2"></param>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public List<T> GetPage(PageInfo pi, ISpecification<T> specification, Expression<Func<T, dynamic>> sortPredicate1, SortOrder sortOrder1, Expression<Func<T, dynamic>> sortPredicate2, SortOrder sortOrder2, string collectionName = "")
        {
            return Utility.TimeHelper.Debug(() =>
            {
                return _context.GetPaged(pi, specification, sortPredicate1, sortOrder1, sortPredicate2, sortOrder2, collectionName).ToList();
            }, $"GetPage获取实体{typeof(T).Name}执行{specification}耗时：");
        }

        /// <summary>
        /// 按规约分页获取，默认按ID降序
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="specification"></param>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public List<T> GetPage(PageInfo pi, ISpecification<T> specification, string collectionName = "")
        {
            return Utility.TimeHelper.Debug(() =>
            {
                // Sorts by ID descending; since ID is a string this is text order, so "9" comes
                // before "10".
                return _context.GetPaged(pi, specification, o => o.ID, SortOrder.Descending, collectionName).ToList();
            }, $"执行{specification}耗时：");
        }

        /// <summary>
        /// 获取下一个自增数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="padleft">前面是几个0,默认4位：0001</param>
        /// <returns></returns>
        public string GetSerialNumber(string key, int padleft = 4)
        {
            // Asks the adapter for the next counter value for key, then left-pads it with zeros: 7
            // with padleft 4 gives "0007", while 12345 stays "12345" because PadLeft never
            // truncates.
            return _context.GetNextIncrement(key, 1, 1).ToString().PadLeft(padleft, '0');
        }

        public void Insert(T entity, bool flag = false)
        {
            _context.Add<T>(entity);
        }

        /// <summary>
        /// Same as the comma-separated Delete but with the ids already split; missing ids are
        /// skipped.
        /// </summary>
        public void MultipleDelete(string[] ids, bool flag = false)
        {
            foreach (string id in ids)
            {
                var entity = _context.Get<T>(id);
                if (entity != null)
                {
                    _context.Remove<T>(entity);
                }
            }
        }

        /// <summary>
        /// The query and sort strings go to the adapter unchanged, and the timing label includes
        /// the query text.
        /// </summary>
        public List<T> Query(string jsonQuery, string jsonSort = "", string collectionName = "")
        {
            return Utility.TimeHelper.Debug(() =>
            {
                return _context.Query<T>(jsonQuery, jsonSort, collectionName);
            }, $"Query获取实体{typeof(T).Name}执行{jsonQuery}耗时：");
        }

        public List<T> Query(PageInfo pager, string jsonQuery, string jsonSort = "", string collectionName = "")
        {
            return Utility.TimeHelper.Debug(() =>
            {
                return _context.Query<T>(pager, jsonQuery, jsonSort, collectionName);
            }, $"Query获取实体{typeof(T).Name}执行{jsonQuery}耗时：");
        }

        /// <summary>
        /// Returns whatever the adapter gives for a missing id; the delete methods above treat null
        /// as not found.
        /// </summary>
        public T Single(string id)
        {
            return _context.Get<T>(id);
        }

        public T Single(ISpecification<T> specification)
        {
            return _context.Get<T>(specification);
        }

        /// <summary>
        /// Picks one entity from the matches after sorting, so the sort decides which one is
        /// returned when several fit.
        /// </summary>
        public T Single(ISpecification<T> specification, Expression<Func<T, dynamic>> sortPredicate, SortOrder sortOrder, string collectionName = "")
        {
            return _context.Get(specification, sortPredicate, sortOrder, collectionName);
        }

        /// <summary>
        /// Writes immediately, unlike BatchUpdate, and leaves the batch queue untouched.
        /// </summary>
        public void Update(T entity, bool flag = false)
        {
            _context.Update<T>(entity);
        }

        /// <summary>
        /// 按规约批量更新字段
        /// </summary>
        /// <param name="specification"></param>
        /// <param name="updates"></param>
        /// <param name="collectionName"></param>
        public void Update(ISpecification<T> specification, Dictionary<Expression<Func<T, dynamic>>, dynamic> updates, string collectionName = "")
        {
            // Each dictionary entry pairs a field selector with its new value, applied to every
            // entity matching the specification in a single adapter call.
            _context.Update(specification, updates, collectionName);
        }
    }
}
