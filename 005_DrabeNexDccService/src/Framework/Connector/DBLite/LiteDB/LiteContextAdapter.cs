/*
 * Maps a generic repository contract onto one LiteDB database: every call resolves a typed
 * collection through GetCol, either the type's default collection or a named one with ObjectId
 * auto-ids, and then works on it. Writes make sure the entity has an ID and mostly run its Valid
 * check first. Most reads filter with a specification's predicate; sorting, paging and the
 * specification-only GetAll filters then run in memory over a queryable wrapper. Counters are
 * stored as Increments records in the same database and go through the adapter's own Get, Add,
 * Update and Remove. Transactions are begun and ended on the shared database, so calls made
 * between BeginTransaction and Commit or Rollback take part in them.
 */
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using LiteDB;
using System.Linq.Expressions;

namespace DrabeNex.DccService.Framework.Connector.DBLite.LiteDB;

/// <summary>
/// Owns the LiteDatabase it is given: disposing the adapter disposes the database too, so the
/// caller must not keep using that database afterwards.
/// </summary>
public class LiteContextAdapter : IDBContextAdapter
    {
        /// <summary>
        /// The one database every method, including the counter and transaction methods, works
        /// through; the constructor makes sure it is never null.
        /// </summary>
        private readonly LiteDatabase _session;

        /// <summary>
        /// 计数器读取与写回的锁，保证并发请求不会取到同一个编号
        /// </summary>
        private static readonly object _incrementLock = new object();

        public LiteContextAdapter(LiteDatabase session)
        {
            _session = session ?? throw new ArgumentNullException("session");
            // LiteDB's mapper stores "" as null by default; keep "" as "", as MongoDB does.
            _session.Mapper.EmptyStringToNull = false;
        }

        /// <summary>
        /// The finalizer passes false, which skips the database dispose, so the database is only
        /// closed through an explicit Dispose call.
        /// </summary>
        ~LiteContextAdapter() { Dispose(false); }

        public void Dispose()
        {
            Dispose(true);
            // The managed dispose has already run, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                _session?.Dispose();
            }
        }

        /// <summary>
        /// A blank or whitespace name selects the collection LiteDB names after the type, with that
        /// overload's default id settings; any other name opens that collection with ObjectId
        /// auto-ids. The same entity type can therefore live in several named collections.
        /// </summary>
        private ILiteCollection<T> GetCol<T>(string collectionName) where T : class, IAggregateRoot, new()
        {
            return string.IsNullOrWhiteSpace(collectionName) ? _session.GetCollection<T>() : _session.GetCollection<T>(collectionName, BsonAutoId.ObjectId);
        }

        /// <summary>
        /// Keeps a caller-supplied ID unchanged; null, empty or whitespace is replaced with a new
        /// Guid string, so inserts always carry a string key.
        /// </summary>
        private static string EnsureId(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return System.Guid.NewGuid().ToString();
            }
            return id;

        }

        public void DropCollection(string collectionName)
        {
            _session.DropCollection(collectionName);
        }

        /// <summary>
        /// The ID is filled in before validation, so Valid always sees a non-blank ID; a failed
        /// check throws with the entity's message and nothing is inserted.
        /// </summary>
        public string Add<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            entity.ID = EnsureId(entity.ID);
            if (entity.Valid(out string msg) == false) throw new Exception(msg);
            var col = GetCol<TAggregateRoot>(collectionName);
            col.Insert(entity);
            return entity.ID;
        }

        /// <summary>
        /// ID assignment and validation run before the insert is moved to the thread pool, so a
        /// validation failure faults the returned task without touching the collection.
        /// </summary>
        public async Task<string> AddAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            entity.ID = EnsureId(entity.ID);
            if (entity.Valid(out string msg) == false) throw new Exception(msg);
            return await Task.Run(() =>
            {
                var col = GetCol<TAggregateRoot>(collectionName);
                col.Insert(entity);
                return entity.ID;
            });
        }

        /// <summary>
        /// Each entity gets an ID and is inserted one by one; entities are not run through Valid
        /// here, and an insert that throws stops the loop with earlier entities already stored.
        /// </summary>
        public void AddMany<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var col = GetCol<TAggregateRoot>(collectionName);
            foreach (var entity in entities)
            {
                entity.ID = EnsureId(entity.ID);
                col.Insert(entity);
            }
        }

        /// <summary>
        /// Same per-entity insert loop as AddMany, run on the thread pool.
        /// </summary>
        public async Task AddManyAsync<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            await Task.Run(() =>
            {
                var col = GetCol<TAggregateRoot>(collectionName);
                foreach (var entity in entities)
                {
                    entity.ID = EnsureId(entity.ID);
                    col.Insert(entity);
                }
            });
        }

        /// <summary>
        /// A blank ID is rejected before validation. With upsert the call always returns 1, whether
        /// a record was inserted or replaced; otherwise it returns 1 only when a record with that
        /// ID existed and was replaced, else 0.
        /// </summary>
        public long Update<TAggregateRoot>(TAggregateRoot entity, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrEmpty(entity.ID)) throw new Exception("缺少标识");
            if (entity.Valid(out string msg) == false) throw new Exception(msg);
            var col = GetCol<TAggregateRoot>(collectionName);
            if (upsert)
            {
                col.Upsert(entity.ID, entity);
                return 1;
            }
            else
            {
                return col.Update(entity.ID, entity) ? 1 : 0;
            }
        }

        /// <summary>
        /// Matching entities are loaded into a list first, then each expression/value pair is
        /// applied to the loaded object and the whole entity is written back under its ID. The
        /// count is the number of matched entities, not the number of writes that succeeded; an
        /// empty updates dictionary throws before anything is read.
        /// </summary>
        public long Update<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (updates.Count == 0) throw new Exception("缺少更新内容");
            var col = GetCol<TAggregateRoot>(collectionName);
            var entities = col.Query().Where(specification.SatisfiedBy()).ToList();
            int n = 0;
            foreach (var entity in entities)
            {
                foreach (var f in updates)
                {
                    ExpressionUpdater.Update(entity, f.Key, f.Value);
                }
                if (upsert)
                {
                    col.Upsert(entity.ID, entity);
                }
                else
                {
                    col.Update(entity.ID, entity);
                }
                n++;
            }
            return n;
        }

        /// <summary>
        /// The ID check runs before the work moves to the thread pool; the entity is written as-is,
        /// without a Valid check.
        /// </summary>
        public async Task UpdateAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrEmpty(entity.ID)) throw new Exception("缺少标识");
            await Task.Run(() =>
            {
                var col = GetCol<TAggregateRoot>(collectionName);
                if (upsert)
                {
                    col.Upsert(entity.ID, entity);
                }
                else
                {
                    col.Update(entity.ID, entity);
                }
            });
        }

        /// <summary>
        /// Thread-pool version of the specification update: matches are loaded, the updates are
        /// applied in memory and each entity is written back, with no count returned.
        /// </summary>
        public async Task UpdateAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (updates.Count == 0) throw new Exception("缺少更新内容");
            await Task.Run(() =>
            {
                var col = GetCol<TAggregateRoot>(collectionName);
                var entities = col.Query().Where(specification.SatisfiedBy()).ToList();
                foreach (var entity in entities)
                {
                    foreach (var f in updates)
                    {
                        ExpressionUpdater.Update(entity, f.Key, f.Value);
                    }
                    if (upsert)
                    {
                        col.Upsert(entity.ID, entity);
                    }
                    else
                    {
                        col.Update(entity.ID, entity);
                    }
                }
            });
        }

        /// <summary>
        /// Each entity is written under its own ID in list order; an empty list throws, and with
        /// upsert off an ID that has no stored record is silently skipped.
        /// </summary>
        public void UpdateMany<TAggregateRoot>(List<TAggregateRoot> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (updates.Count == 0) throw new Exception("缺少更新内容");
            var col = GetCol<TAggregateRoot>(collectionName);
            foreach (var entity in updates)
            {
                if (upsert)
                {
                    col.Upsert(entity.ID, entity);
                }
                else
                {
                    col.Update(entity.ID, entity);
                }
            }
        }

        /// <summary>
        /// Same body as the specification overload of Update: load matches, apply each
        /// expression/value pair, write back, and return how many entities matched.
        /// </summary>
        public long UpdateMany<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (updates.Count == 0) throw new Exception("缺少更新内容");
            var col = GetCol<TAggregateRoot>(collectionName);
            var entities = col.Query().Where(specification.SatisfiedBy()).ToList();
            int n = 0;
            foreach (var entity in entities)
            {
                foreach (var f in updates)
                {
                    ExpressionUpdater.Update(entity, f.Key, f.Value);
                }
                if (upsert)
                {
                    col.Upsert(entity.ID, entity);
                }
                else
                {
                    col.Update(entity.ID, entity);
                }
                n++;
            }
            return n;
        }

        /// <summary>
        /// Thread-pool version of UpdateMany by specification, with no count returned.
        /// </summary>
        public async Task UpdateManyAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (updates.Count == 0) throw new Exception("缺少更新内容");
            await Task.Run(() =>
            {
                var col = GetCol<TAggregateRoot>(collectionName);
                var entities = col.Query().Where(specification.SatisfiedBy()).ToList();
                foreach (var entity in entities)
                {
                    foreach (var f in updates)
                    {
                        ExpressionUpdater.Update(entity, f.Key, f.Value);
                    }
                    if (upsert)
                    {
                        col.Upsert(entity.ID, entity);
                    }
                    else
                    {
                        col.Update(entity.ID, entity);
                    }
                }
            });
        }

        /// <summary>
        /// Deletes by ID only; the rest of the entity's fields play no part. Returns 1 when a
        /// record was removed and 0 when no record had that ID.
        /// </summary>
        public long Remove<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrWhiteSpace(entity.ID)) throw new Exception("缺少标识");
            var col = GetCol<TAggregateRoot>(collectionName);
            return col.Delete(entity.ID) ? 1 : 0;
        }

        /// <summary>
        /// The blank-ID check runs before the delete moves to the thread pool.
        /// </summary>
        public async Task RemoveAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrWhiteSpace(entity.ID)) throw new Exception("缺少标识");
            await Task.Run(() =>
            {
                var col = GetCol<TAggregateRoot>(collectionName);
                return col.Delete(entity.ID);
            });
        }

        /// <summary>
        /// Counts only the deletes that found a record: with three entities where one was already
        /// removed, the result is 2. An empty list throws.
        /// </summary>
        public long RemoveMany<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (entities.Count == 0) throw new Exception("数据内容为空");
            var col = GetCol<TAggregateRoot>(collectionName);
            int n = 0;
            foreach (var entity in entities)
            {
                if (col.Delete(entity.ID)) n++;
            }
            return n;
        }

        /// <summary>
        /// Matches are loaded into a list before deleting, so the deletes never modify the
        /// collection while it is still being read.
        /// </summary>
        public async Task RemoveManyAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            await Task.Run(() =>
            {
                var col = GetCol<TAggregateRoot>(collectionName);
                var entities = col.Query().Where(specification.SatisfiedBy()).ToList();
                foreach (var entity in entities)
                {
                    col.Delete(entity.ID);
                }
            });
        }

        /// <summary>
        /// Looks up by the stored ID; returns null when no record matches.
        /// </summary>
        public TAggregateRoot Get<TAggregateRoot>(string key, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var col = GetCol<TAggregateRoot>(collectionName);
            return col.FindById(key);
        }

        /// <summary>
        /// Returns the first match LiteDB finds, in no guaranteed order, or null.
        /// </summary>
        public TAggregateRoot Get<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var col = GetCol<TAggregateRoot>(collectionName);
            return col.FindOne(specification.SatisfiedBy());
        }

        /// <summary>
        /// LiteDB applies the filter; the sort then runs in memory over the matches, and the first
        /// item after sorting is returned. A SortOrder other than ascending or descending returns
        /// the first match unsorted; no match gives null.
        /// </summary>
        public TAggregateRoot Get<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var entities = GetCol<TAggregateRoot>(collectionName).Find(specification.SatisfiedBy()).AsQueryable();
            var rValue = sortOrder switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(entities, sortPredicate).FirstOrDefault(),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(entities, sortPredicate).FirstOrDefault(),
                _ => entities.FirstOrDefault(),
            };
            return rValue;
        }

        /// <summary>
        /// The queryable wraps LiteDB's result sequence, so any further LINQ the caller adds runs
        /// in memory.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var entities = GetCol<TAggregateRoot>(collectionName).FindAll().AsQueryable();
            return entities;
        }

        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var entities = GetCol<TAggregateRoot>(collectionName).FindAll().AsQueryable();
            var rValue = sortOrder switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(entities, sortPredicate),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(entities, sortPredicate),
                _ => entities,
            };
            return rValue;
        }

        /// <summary>
        /// The specification is applied with Queryable.Where over the wrapped FindAll sequence, so
        /// every document is read and deserialised before the predicate runs.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var entities = GetCol<TAggregateRoot>(collectionName).FindAll().AsQueryable();
            return entities.Where(specification.SatisfiedBy());
        }

        /// <summary>
        /// Filters and sorts in memory over the full collection; an unknown SortOrder leaves the
        /// filtered order untouched.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var entities = GetCol<TAggregateRoot>(collectionName).FindAll().AsQueryable();
            var query = entities.Where(specification.SatisfiedBy());
            var rValue = sortOrder switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(query, sortPredicate),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(query, sortPredicate),
                _ => query,
            };
            return rValue;
        }

        /// <summary>
        /// The first key needs an ordered query for ThenBy, so an unknown sortOrder1 falls back to
        /// ascending ID. An unknown sortOrder2 adds no second key.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate1, SortOrder sortOrder1, Expression<Func<TAggregateRoot, object>> sortPredicate2, SortOrder sortOrder2, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var entities = GetCol<TAggregateRoot>(collectionName).FindAll().AsQueryable();
            var query = entities.Where(specification.SatisfiedBy());
            IOrderedQueryable<TAggregateRoot> query2 = sortOrder1 switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(query, sortPredicate1),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(query, sortPredicate1),
                _ => SortExpressionHelper.OrderBy<TAggregateRoot>(query, t => t.ID),
            };
            return sortOrder2 switch
            {
                SortOrder.Ascending => query2.ThenBy(sortPredicate2),
                SortOrder.Descending => query2.ThenByDescending(sortPredicate2),
                _ => query2,
            };
        }

        /// <summary>
        /// Total is set from the filtered count before paging, so it covers every match, not just
        /// the page. Pages start at 1: PageIndex 3 with PageSize 20 skips 40 and takes 20, giving
        /// matches 41 to 60.
        /// </summary>
        public IQueryable<TAggregateRoot> GetPaged<TAggregateRoot>(PageInfo pi, ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var entities = GetCol<TAggregateRoot>(collectionName).FindAll().AsQueryable();
            var query = entities.Where(specification.SatisfiedBy());
            pi.Total = query.Count();
            var query2 = sortOrder switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(query, sortPredicate),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(query, sortPredicate),
                _ => query,
            };
            var query3 = query2.Skip((pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize);
            return query3;
        }

        /// <summary>
        /// Same as the single-key page, but sorted on two keys, with ascending ID standing in for
        /// an unknown first order; an unknown second order adds no key.
        /// </summary>
        public IQueryable<TAggregateRoot> GetPaged<TAggregateRoot>(PageInfo pi, ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate1, SortOrder sortOrder1, Expression<Func<TAggregateRoot, object>> sortPredicate2, SortOrder sortOrder2, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var entities = GetCol<TAggregateRoot>(collectionName).FindAll().AsQueryable();
            var query = entities.Where(specification.SatisfiedBy());
            pi.Total = query.Count();
            IOrderedQueryable<TAggregateRoot> query2 = sortOrder1 switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(query, sortPredicate1),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(query, sortPredicate1),
                _ => SortExpressionHelper.OrderBy<TAggregateRoot>(query, t => t.ID),
            };
            if (sortOrder2 == SortOrder.Ascending)
            {
                query2 = query2.ThenBy(sortPredicate2);
            }
            else if (sortOrder2 == SortOrder.Descending)
            {
                query2 = query2.ThenByDescending(sortPredicate2);
            }
            var query3 = query2.Skip((pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize);
            return query3;
        }

        /// <summary>
        /// Pushes the predicate to LiteDB and only reports whether any document matches.
        /// </summary>
        public bool Exists<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            return GetCol<TAggregateRoot>(collectionName).Exists(specification.SatisfiedBy());
        }

        /// <summary>
        /// The query and sort strings are LiteDB expressions; a blank string skips that part, so
        /// two blank strings return the whole collection in its stored order.
        /// </summary>
        public List<TAggregateRoot> Query<TAggregateRoot>(string jsonQuery, string jsonSort = "", string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var col = GetCol<TAggregateRoot>(collectionName);
            Query query = new Query();
            if (!string.IsNullOrWhiteSpace(jsonQuery)) query.Where.Add(jsonQuery);
            if (!string.IsNullOrWhiteSpace(jsonSort)) query.OrderBy = BsonExpression.Create(jsonSort);
            var entities = col.Find(query).ToList();
            return entities;
        }

        /// <summary>
        /// All matches are loaded into a list before paging, so pager.Total is the full match
        /// count. The page is then cut in memory with the same 1-based PageIndex arithmetic as
        /// GetPaged.
        /// </summary>
        public List<TAggregateRoot> Query<TAggregateRoot>(PageInfo pager, string jsonQuery, string jsonSort = "", string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var col = GetCol<TAggregateRoot>(collectionName);
            Query query = new Query();
            if (!string.IsNullOrWhiteSpace(jsonQuery)) query.Where.Add(jsonQuery);
            if (!string.IsNullOrWhiteSpace(jsonSort)) query.OrderBy = BsonExpression.Create(jsonSort);
            var list = col.Find(query).ToList();
            pager.Total = list.Count;
            var entities = list.Skip((pager.PageIndex - 1) * pager.PageSize).Take(pager.PageSize).ToList();
            return entities;
        }

        /// <summary>
        /// Reads raw BsonDocuments with no entity type. The collection name has no blank-name
        /// fallback, and each document is returned as a dictionary boxed as an object.
        /// </summary>
        public List<object> Query(PageInfo pager, string collectionName, string jsonQuery, string jsonSort = "")
        {
            var col = _session.GetCollection<BsonDocument>(collectionName, BsonAutoId.ObjectId);
            Query query = new Query();
            // Callers written for Mongo pass its JSON forms: "{}" matches all, and a sort document
            // such as "{AddTime:-1}" orders by its first field, descending for -1.
            if (jsonQuery?.Trim() == "{}") jsonQuery = "";
            if (jsonSort?.TrimStart().StartsWith('{') == true)
            {
                var sort = JsonSerializer.Deserialize(jsonSort).AsDocument.First();
                query.OrderBy = "$." + sort.Key;
                query.Order = sort.Value.AsInt32 < 0 ? global::LiteDB.Query.Descending : global::LiteDB.Query.Ascending;
                jsonSort = "";
            }
            if (!string.IsNullOrWhiteSpace(jsonQuery)) query.Where.Add(jsonQuery);
            if (!string.IsNullOrWhiteSpace(jsonSort)) query.OrderBy = BsonExpression.Create(jsonSort);
            var list = col.Find(query).ToList();
            pager.Total = list.Count;
            // Plain dictionaries (ObjectId as its text), which System.Text.Json can write.
            var entities = list.Skip((pager.PageIndex - 1) * pager.PageSize).Take(pager.PageSize)
                .Select(d => (object)d.ToDictionary(e => e.Key, e => e.Value.IsObjectId ? e.Value.AsObjectId.ToString() : BsonMapper.Global.Deserialize<object>(e.Value))).ToList();
            return entities;
        }

        /// <summary>
        /// Counters are Increments records found by Key in the type's default collection. The first
        /// call for a key stores and returns init; each later call adds step, saves and returns the
        /// new value. With init 1000 and step 5 the calls return 1000, 1005, 1010.
        /// </summary>
        public int GetNextIncrement(string keyname, int init = 1, int step = 1)
        {
            lock (_incrementLock)
            {
                var specification = Specification<Increments>.Create(o => o.Key == keyname);
                var entity = this.Get(specification);
                if (entity == null)
                {
                    // Goes through Add, so the new counter record gets a Guid ID and passes Valid
                    // before it is stored.
                    Add(new Increments() { Index = init, Key = keyname });
                    return init;
                }
                else
                {
                    entity.Index += step;
                    Update(entity);
                    return entity.Index;
                }
            }
        }

        /// <summary>
        /// Reads without creating: an unknown key returns 0, the same value a counter stored at 0
        /// would return.
        /// </summary>
        public int GetIncrement(string keyname)
        {
            var specification = Specification<Increments>.Create(o => o.Key == keyname);
            var entity = Get(specification);
            return entity?.Index ?? 0;
        }

        /// <summary>
        /// Removes the counter record so the next GetNextIncrement starts again from its init; an
        /// unknown key does nothing.
        /// </summary>
        public void DropIncrement(string keyname)
        {
            var specification = Specification<Increments>.Create(o => o.Key == keyname);
            var entity = Get(specification);
            if (entity != null) Remove(entity);
        }

        /// <summary>
        /// The transaction belongs to the shared database, so every adapter call up to Commit or
        /// Rollback, including counter updates, is part of it.
        /// </summary>
        public void BeginTransaction()
        {
            _session.BeginTrans();
        }

        public void Commit()
        {
            _session.Commit();
        }

        public void Rollback()
        {
            _session.Rollback();
        }

        /// <summary>
        /// LiteDB applies the specification; the aggregator then runs in memory over the matching
        /// entities, and its result is materialised into a list before returning.
        /// </summary>
        public List<TResult> Aggregate<TResult, TEntity>(ISpecification<TEntity> specification, Func<IEnumerable<TEntity>, IEnumerable<TResult>> aggregator, string collectionName = "") where TEntity : class, IAggregateRoot, new()
        {
            var entities = GetCol<TEntity>(collectionName).Find(specification.SatisfiedBy());
            return aggregator(entities).ToList();
        }
    }
