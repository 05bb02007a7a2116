/*
 * Maps generic aggregate-root types onto MongoDB collections: it inserts, replaces, updates and
 * deletes records, runs queries built from specification expressions or from raw JSON filter and
 * sort strings, and keeps named counters as Increments documents. Every typed operation finds its
 * collection through GetCol, which uses the type name when no collection name is given. Paged
 * queries report the unpaged match count back through PageInfo.Total before returning one page.
 * The transaction methods share the _session and _inTransaction fields: BeginTransaction must run
 * before Commit or Rollback has any effect, and Dispose releases the session.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using System.Linq.Expressions;

namespace DrabeNex.DccService.Framework.Connector.DBLite.MongoDB
{
    /// <summary>
    /// Implements IDBContextAdapter on top of a MongoDB.Entities DB; each instance holds at most
    /// one client session, which it owns and releases on Dispose.
    /// </summary>
    public class MongoContextAdapter : IDBContextAdapter
    {
        /// <summary>
        /// Source of the IMongoDatabase for every call; the constructor rejects null, so no method
        /// checks it again.
        /// </summary>
        private readonly DB _db;
        /// <summary>
        /// Null until BeginTransaction assigns it; Dispose(true) releases it and sets it back to
        /// null.
        /// </summary>
        private IClientSessionHandle _session;
        /// <summary>
        /// True from BeginTransaction until the first Commit or Rollback, so a second Commit or
        /// Rollback call does nothing.
        /// </summary>
        private bool _inTransaction;

        private bool UseSession => _inTransaction && _session != null;

        public MongoContextAdapter(DB db)
        {
            _db = db ?? throw new ArgumentNullException(nameof(db));
            _inTransaction = false;
        }

        /// <summary>
        /// Passes false so the finalizer never touches the session, which is a managed object that
        /// may already have been finalized.
        /// </summary>
        ~MongoContextAdapter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The session is already released at this point, so the finalizer has nothing left to
            // do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path touches the session; setting it to null makes repeated Dispose
        /// calls harmless.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                _session?.Dispose();
                _session = null;
            }
        }

        /// <summary>
        /// A null, empty or whitespace name falls back to the type name; for example,
        /// GetCol&lt;Increments&gt;("") resolves to the collection "Increments". The collection
        /// handle is looked up on every call and not cached.
        /// </summary>
        private IMongoCollection<T> GetCol<T>(string collectionName) where T : class, IAggregateRoot, new()
        {
            IMongoDatabase _db_c = _db.Database();
            string _name = string.IsNullOrWhiteSpace(collectionName) ? typeof(T).Name : collectionName;
            return _db_c.GetCollection<T>(_name);
        }

        /// <summary>
        /// Uses the name exactly as given, with no fallback to a type name.
        /// </summary>
        public void DropCollection(string collectionName)
        {
            _db.Database().DropCollection(collectionName);
        }
        #region 增修删改

        /// <summary>
        /// Gives the entity a new ObjectId string when its ID is blank, then validates it, inserts
        /// it and returns the ID. The ID is assigned before Valid runs, so validation sees it, and
        /// an entity that fails validation keeps the generated ID.
        /// </summary>
        public string Add<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrWhiteSpace(entity.ID))
            {
                entity.ID = ObjectId.GenerateNewId().ToString();
            }
            // On failure, Valid's message becomes the message of the exception thrown, and nothing
            // is written.
            if (!entity.Valid(out string errmsg))
            {
                throw new Exception(errmsg);
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            if (UseSession) _col.InsertOne(_session, entity);
            else _col.InsertOne(entity);
            return entity.ID;
        }

        /// <summary>
        /// Same steps as Add: the ID is filled in, the entity is validated, then the insert is
        /// awaited.
        /// </summary>
        public async Task<string> AddAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrWhiteSpace(entity.ID))
            {
                entity.ID = ObjectId.GenerateNewId().ToString();
            }
            if (!entity.Valid(out string errmsg))
            {
                throw new Exception(errmsg);
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            await (UseSession ? _col.InsertOneAsync(_session, entity) : _col.InsertOneAsync(entity));
            return entity.ID;
        }

        /// <summary>
        /// Fills in a missing ID for each item and sends the whole list in one InsertMany call;
        /// unlike Add, the items are not passed through Valid here.
        /// </summary>
        public void AddMany<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            foreach (var item in entities)
            {
                if (string.IsNullOrWhiteSpace(item.ID))
                {
                    item!.ID = ObjectId.GenerateNewId().ToString();
                }
            }

            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            if (UseSession) _col.InsertMany(_session, entities);
            else _col.InsertMany(entities);
        }

        /// <summary>
        /// Fills in IDs the same way as AddMany, then inserts the list with InsertManyAsync.
        /// </summary>
        public async Task AddManyAsync<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            foreach (var item in entities)
            {
                if (string.IsNullOrWhiteSpace(item.ID))
                {
                    item!.ID = ObjectId.GenerateNewId().ToString();
                }
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            await (UseSession ? _col.InsertManyAsync(_session, entities) : _col.InsertManyAsync(entities));
        }

        /// <summary>
        /// Replaces the stored document whose _id equals entity.ID. The result counts a real change
        /// plus one when an upsert inserted a new document. Example: replacing a document with
        /// identical content gives ModifiedCount 0 and returns 0; an upsert with no match gives 0 +
        /// 1 = 1.
        /// </summary>
        public long Update<TAggregateRoot>(TAggregateRoot entity, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            // A missing ID throws before validation and before any database call.
            if (string.IsNullOrEmpty(entity.ID))
            {
                throw new Exception("缺少标识");
            }
            if (!entity.Valid(out string errmsg))
            {
                throw new Exception(errmsg);
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            FilterDefinition<TAggregateRoot> filter = Builders<TAggregateRoot>.Filter.Eq("_id", entity.ID);
            ReplaceOneResult result = UseSession ? _col.ReplaceOne(_session, filter, entity, new ReplaceOptions { IsUpsert = upsert }) : _col.ReplaceOne(filter, entity, new ReplaceOptions { IsUpsert = upsert });
            return result.ModifiedCount + ((result.UpsertedId != null) ? 1 : 0);
        }

        /// <summary>
        /// Turns each dictionary pair into a $set of that field to that value, combines them into
        /// one update and applies it with UpdateMany to every document the specification matches.
        /// The return value is ModifiedCount, so matched documents that already held the values are
        /// not counted.
        /// </summary>
        public long Update<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            // An empty dictionary throws here, before the collection is resolved.
            if (updates.Count == 0)
            {
                throw new Exception("缺少更新内容");
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            FilterDefinition<TAggregateRoot> filter = Builders<TAggregateRoot>.Filter.Where(specification.SatisfiedBy());
            // Each key expression chooses the field and its value becomes the new content, so {x
            // => x.Name: "a", x => x.Age: 3} produces two $set operations in one update.
            List<UpdateDefinition<TAggregateRoot>> updateList = updates.Select(kvp => Builders<TAggregateRoot>.Update.Set(kvp.Key, kvp.Value)).ToList();
            UpdateDefinition<TAggregateRoot> update = Builders<TAggregateRoot>.Update.Combine(updateList);
            return (UseSession ? _col.UpdateMany(_session, filter, update, new UpdateOptions { IsUpsert = upsert }) : _col.UpdateMany(filter, update, new UpdateOptions { IsUpsert = upsert })).ModifiedCount;
        }

        /// <summary>
        /// Replaces by _id like Update but does not call Valid, and no count is returned.
        /// </summary>
        public async Task UpdateAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrEmpty(entity.ID))
            {
                throw new Exception("缺少标识");
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            FilterDefinition<TAggregateRoot> filter = Builders<TAggregateRoot>.Filter.Eq("_id", entity.ID);
            await (UseSession ? _col.ReplaceOneAsync(_session, filter, entity, new ReplaceOptions { IsUpsert = upsert }) : _col.ReplaceOneAsync(filter, entity, new ReplaceOptions { IsUpsert = upsert }));
        }

        /// <summary>
        /// Same filter and combined $set as the specification overload of Update, run with
        /// UpdateManyAsync; no count is returned.
        /// </summary>
        public async Task UpdateAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (updates.Count == 0)
            {
                throw new Exception("缺少更新内容");
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            FilterDefinition<TAggregateRoot> filter = Builders<TAggregateRoot>.Filter.Where(specification.SatisfiedBy());
            List<UpdateDefinition<TAggregateRoot>> updateList = updates.Select(kvp => Builders<TAggregateRoot>.Update.Set(kvp.Key, kvp.Value)).ToList();
            UpdateDefinition<TAggregateRoot> update = Builders<TAggregateRoot>.Update.Combine(updateList);
            await (UseSession ? _col.UpdateManyAsync(_session, filter, update, new UpdateOptions { IsUpsert = upsert }) : _col.UpdateManyAsync(filter, update, new UpdateOptions { IsUpsert = upsert }));
        }
        /// <summary>
        /// Replaces each entity by its own _id, one ReplaceOne call per item, in list order. Valid
        /// is not called, and no count is returned.
        /// </summary>
        public void UpdateMany<TAggregateRoot>(List<TAggregateRoot> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            // An empty list throws before any database work.
            if (updates.Count == 0)
            {
                throw new Exception("缺少更新内容");
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            foreach (var upd in updates)
            {
                FilterDefinition<TAggregateRoot> filter = Builders<TAggregateRoot>.Filter.Eq("_id", upd.ID);
                if (UseSession) _col.ReplaceOne(_session, filter, upd, new ReplaceOptions { IsUpsert = upsert });
                else _col.ReplaceOne(filter, upd, new ReplaceOptions { IsUpsert = upsert });
            }
        }
        /// <summary>
        /// Same as the specification overload of Update: one combined $set applied to every match,
        /// returning ModifiedCount.
        /// </summary>
        public long UpdateMany<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (updates.Count == 0)
            {
                throw new Exception("缺少更新内容");
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            FilterDefinition<TAggregateRoot> filter = Builders<TAggregateRoot>.Filter.Where(specification.SatisfiedBy());
            List<UpdateDefinition<TAggregateRoot>> updateList = updates.Select(kvp => Builders<TAggregateRoot>.Update.Set(kvp.Key, kvp.Value)).ToList();
            UpdateDefinition<TAggregateRoot> update = Builders<TAggregateRoot>.Update.Combine(updateList);
            UpdateResult result = UseSession ? _col.UpdateMany(_session, filter, update, new UpdateOptions { IsUpsert = upsert }) : _col.UpdateMany(filter, update, new UpdateOptions { IsUpsert = upsert });
            return result.ModifiedCount;
        }

        /// <summary>
        /// Asynchronous form of the specification-based UpdateMany; the modified count is not
        /// returned.
        /// </summary>
        public async Task UpdateManyAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (updates.Count == 0)
            {
                throw new Exception("缺少更新内容");
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            FilterDefinition<TAggregateRoot> filter = Builders<TAggregateRoot>.Filter.Where(specification.SatisfiedBy());
            List<UpdateDefinition<TAggregateRoot>> updateList = updates.Select(kvp => Builders<TAggregateRoot>.Update.Set(kvp.Key, kvp.Value)).ToList();
            UpdateDefinition<TAggregateRoot> update = Builders<TAggregateRoot>.Update.Combine(updateList);
            await (UseSession ? _col.UpdateManyAsync(_session, filter, update, new UpdateOptions { IsUpsert = upsert }) : _col.UpdateManyAsync(filter, update, new UpdateOptions { IsUpsert = upsert }));
        }

        /// <summary>
        /// Deletes the single document whose _id equals entity.ID and returns DeletedCount, which
        /// is 0 when no document matched and 1 otherwise.
        /// </summary>
        public long Remove<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrWhiteSpace(entity.ID))
            {
                throw new Exception("缺少标识");
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            var filter = Builders<TAggregateRoot>.Filter.Eq("_id", entity.ID);
            var result = UseSession ? _col.DeleteOne(_session, filter) : _col.DeleteOne(filter);
            return result.DeletedCount;
        }

        /// <summary>
        /// Same ID check and filter as Remove, run with DeleteOneAsync; the deleted count is not
        /// returned.
        /// </summary>
        public async Task RemoveAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            if (string.IsNullOrWhiteSpace(entity.ID))
            {
                throw new Exception("缺少标识");
            }
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            var filter = Builders<TAggregateRoot>.Filter.Eq("_id", entity.ID);
            await (UseSession ? _col.DeleteOneAsync(_session, filter) : _col.DeleteOneAsync(filter));
        }

        /// <summary>
        /// Collects all IDs into one $in filter and deletes them in a single DeleteMany call. The
        /// result counts only documents actually removed: for three entities where one is already
        /// gone, it returns 2.
        /// </summary>
        public long RemoveMany<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            // An empty list throws here, before a $in filter with no values is built.
            if (entities.Count == 0)
            {
                throw new Exception("数据内容为空");
            }

            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            // The IDs are projected to object values to build the list passed to Filter.In on the
            // "_id" field.
            var id_p = entities.Select<TAggregateRoot, object>(e => e.ID).ToList();
            var filter = Builders<TAggregateRoot>.Filter.In("_id", id_p);
            var result = UseSession ? _col.DeleteMany(_session, filter) : _col.DeleteMany(filter);
            return result.DeletedCount;
        }

        /// <summary>
        /// Deletes every document the specification's expression matches; the deleted count is not
        /// returned.
        /// </summary>
        public async Task RemoveManyAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            var filter = Builders<TAggregateRoot>.Filter.Where(specification.SatisfiedBy());
            await (UseSession ? _col.DeleteManyAsync(_session, filter) : _col.DeleteManyAsync(filter));
        }
        #endregion

        #region 查询

        /// <summary>
        /// Returns the first document whose _id equals key, or null when none matches.
        /// </summary>
        public TAggregateRoot Get<TAggregateRoot>(string key, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var filter = Builders<TAggregateRoot>.Filter.Eq("_id", key);
            TAggregateRoot _item = GetCol<TAggregateRoot>(collectionName).Find(filter).FirstOrDefault();
            return _item;
        }

        /// <summary>
        /// Returns the first match, or null when there is none; no sort is applied, so with several
        /// matches the server decides which one comes first.
        /// </summary>
        public TAggregateRoot Get<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var filter = specification.SatisfiedBy();
            TAggregateRoot _item = GetCol<TAggregateRoot>(collectionName).Find(filter).FirstOrDefault();
            return _item;
        }

        /// <summary>
        /// Sorts the matches before taking the first, so Descending returns the document with the
        /// largest sort value. Any other SortOrder value leaves the query unsorted.
        /// </summary>
        public TAggregateRoot Get<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var filter = specification.SatisfiedBy();
            var res = GetCol<TAggregateRoot>(collectionName).Find(filter);
            res = sortOrder switch
            {
                SortOrder.Descending => res.SortByDescending(sortPredicate),
                SortOrder.Ascending => res.SortBy(sortPredicate),
                _ => res,
            };
            return res.FirstOrDefault();
        }

        /// <summary>
        /// Returns a deferred IQueryable over the whole collection; nothing is sent to the server
        /// until the caller enumerates it.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            return _col.AsQueryable();
        }

        /// <summary>
        /// Ordering goes through SortExpressionHelper; a SortOrder other than Ascending or
        /// Descending returns the collection unsorted.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            var items = _col.AsQueryable();
            return sortOrder switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(items, sortPredicate),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(items, sortPredicate),
                _ => items,
            };
        }

        /// <summary>
        /// Applies the specification's expression as a LINQ Where; the query stays deferred until
        /// enumerated.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            return _col.AsQueryable().Where(specification.SatisfiedBy());
        }

        /// <summary>
        /// Filters first, then orders; any other SortOrder value returns the filtered query without
        /// ordering.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            var items = _col.AsQueryable().Where(specification.SatisfiedBy());
            return sortOrder switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(items, sortPredicate),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(items, sortPredicate),
                _ => items,
            };
        }

        /// <summary>
        /// Applies a primary and a secondary sort. ThenBy and ThenByDescending need an ordered
        /// query, so when sortOrder1 is neither Ascending nor Descending the primary order falls
        /// back to ID ascending. When sortOrder2 is neither, only the primary order is applied.
        /// </summary>
        public IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate1, SortOrder sortOrder1, Expression<Func<TAggregateRoot, object>> sortPredicate2, SortOrder sortOrder2, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            var items = _col.AsQueryable().Where(specification.SatisfiedBy());
            var _order = sortOrder1 switch
            {
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(items, sortPredicate1),
                SortOrder.Ascending => SortExpressionHelper.OrderBy(items, sortPredicate1),
                _ => SortExpressionHelper.OrderBy(items, t => t.ID),
            };
            return sortOrder2 switch
            {
                SortOrder.Descending => _order.ThenByDescending(sortPredicate2),
                SortOrder.Ascending => _order.ThenBy(sortPredicate2),
                _ => _order
            };
        }

        /// <summary>
        /// Total is counted on the filtered set before sorting and paging, which costs a separate
        /// server query. PageIndex is one-based: PageIndex 3 with PageSize 20 skips 40 and takes
        /// 20, giving matches 41 to 60.
        /// </summary>
        public IQueryable<TAggregateRoot> GetPaged<TAggregateRoot>(PageInfo pi, ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            var items = _col.AsQueryable().Where(specification.SatisfiedBy());
            pi.Total = items.Count();
            var orditems = sortOrder switch
            {
                SortOrder.Ascending => SortExpressionHelper.OrderBy(items, sortPredicate),
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(items, sortPredicate),
                _ => items,
            };
            return orditems.Skip((pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize);
        }

        /// <summary>
        /// Paging works the same way as the single-sort GetPaged. The primary sort falls back to ID
        /// ascending when sortOrder1 is neither Ascending nor Descending, so the ThenBy steps
        /// always have an ordered query to extend.
        /// </summary>
        public IQueryable<TAggregateRoot> GetPaged<TAggregateRoot>(PageInfo pi, ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate1, SortOrder sortOrder1, Expression<Func<TAggregateRoot, object>> sortPredicate2, SortOrder sortOrder2, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            IMongoCollection<TAggregateRoot> _col = GetCol<TAggregateRoot>(collectionName);
            var items = _col.AsQueryable().Where(specification.SatisfiedBy());
            pi.Total = items.Count();
            var _order = sortOrder1 switch
            {
                SortOrder.Descending => SortExpressionHelper.OrderByDescending(items, sortPredicate1),
                SortOrder.Ascending => SortExpressionHelper.OrderBy(items, sortPredicate1),
                _ => SortExpressionHelper.OrderBy(items, t => t.ID),
            };
            // A sortOrder2 that is neither Ascending nor Descending leaves only the primary order
            // in place.
            if (sortOrder2 == SortOrder.Ascending)
            {
                _order = _order.ThenBy(sortPredicate2);
            }
            else if (sortOrder2 == SortOrder.Descending)
            {
                _order = _order.ThenByDescending(sortPredicate2);
            }
            return _order.Skip((pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize);
        }

        /// <summary>
        /// Runs the specification's expression as a Find and reports whether at least one document
        /// matches.
        /// </summary>
        public bool Exists<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var items = GetCol<TAggregateRoot>(collectionName).Find(specification.SatisfiedBy());
            return items.Any();
        }

        /// <summary>
        /// Parses jsonQuery as a MongoDB filter document; a blank string matches every document. A
        /// non-blank jsonSort is applied as a sort document, and the whole result is loaded into a
        /// list.
        /// </summary>
        public List<TAggregateRoot> Query<TAggregateRoot>(string jsonQuery, string jsonSort = "", string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var _col = GetCol<TAggregateRoot>(collectionName);
            var filter = string.IsNullOrWhiteSpace(jsonQuery) ? Builders<TAggregateRoot>.Filter.Empty : new JsonFilterDefinition<TAggregateRoot>(jsonQuery);
            var find = _col.Find(filter);
            if (!string.IsNullOrWhiteSpace(jsonSort))
            {
                find = find.Sort(new JsonSortDefinition<TAggregateRoot>(jsonSort));
            }
            var items = find.ToList();
            return items;
        }

        /// <summary>
        /// Total comes from CountDocuments with the same filter and is cast to int. The page is
        /// then taken with one-based PageIndex: PageIndex 2 with PageSize 10 skips 10 and limits to
        /// 10.
        /// </summary>
        public List<TAggregateRoot> Query<TAggregateRoot>(PageInfo pager, string jsonQuery, string jsonSort = "", string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new()
        {
            var _col = GetCol<TAggregateRoot>(collectionName);
            var filter = string.IsNullOrWhiteSpace(jsonQuery) ? Builders<TAggregateRoot>.Filter.Empty : new JsonFilterDefinition<TAggregateRoot>(jsonQuery);
            var find = _col.Find(filter);
            if (!string.IsNullOrWhiteSpace(jsonSort))
            {
                find = find.Sort(new JsonSortDefinition<TAggregateRoot>(jsonSort));
            }
            pager.Total = (int)_col.CountDocuments(filter);
            return find.Skip((pager.PageIndex - 1) * pager.PageSize).Limit(pager.PageSize).ToList();
        }

        /// <summary>
        /// Untyped form that reads raw BsonDocuments. It does not go through GetCol, so
        /// collectionName is used as given and has no type-name fallback. Each document is returned
        /// as an object.
        /// </summary>
        public List<Object> Query(PageInfo pager, string collectionName, string jsonQuery, string jsonSort = "")
        {
            var _col = _db.Database().GetCollection<BsonDocument>(collectionName);
            var filter = string.IsNullOrWhiteSpace(jsonQuery) ? Builders<BsonDocument>.Filter.Empty : new JsonFilterDefinition<BsonDocument>(jsonQuery);
            var find = _col.Find(filter);
            if (!string.IsNullOrWhiteSpace(jsonSort))
            {
                find = find.Sort(new JsonSortDefinition<BsonDocument>(jsonSort));
            }
            pager.Total = (int)_col.CountDocuments(filter);
            var items = find.Skip((pager.PageIndex - 1) * pager.PageSize).Limit(pager.PageSize).ToList();
            return items.Cast<Object>().ToList();
        }
        #endregion

        #region 特殊字段

        /// <summary>
        /// Reads the Increments document whose Key equals keyname. When none exists, it creates one
        /// with Index set to init and returns init; otherwise it adds step to the stored value in
        /// one server-side update and returns the new value. Example: init 100 and step 5 return 100, 105 and 110 on three
        /// calls.
        /// </summary>
        public int GetNextIncrement(string keyname, int init = 1, int step = 1)
        {
            var spec = Specification<Increments>.Create(o => o.Key == keyname);
            IMongoCollection<Increments> _col = GetCol<Increments>("");
            FilterDefinition<Increments> filter = Builders<Increments>.Filter.Where(spec.SatisfiedBy());
            //如果不存在，则增加一个
            _col.UpdateOne(filter, Builders<Increments>.Update.SetOnInsert(o => o.ID, ObjectId.GenerateNewId().ToString()).SetOnInsert(o => o.Index, init - step), new UpdateOptions { IsUpsert = true });
            var res = _col.FindOneAndUpdate(filter, Builders<Increments>.Update.Inc(o => o.Index, step), new FindOneAndUpdateOptions<Increments> { ReturnDocument = ReturnDocument.After });
            return res.Index;
        }

        /// <summary>
        /// Reads the current value without changing it; a missing counter returns 0, the same
        /// result as a counter stored at 0.
        /// </summary>
        public int GetIncrement(string keyname)
        {
            var spec = Specification<Increments>.Create(o => o.Key == keyname);
            var res = Get<Increments>(spec);
            return res?.Index ?? 0;
        }

        /// <summary>
        /// Removing the counter document means the next GetNextIncrement for this key starts again
        /// at its init value.
        /// </summary>
        public void DropIncrement(string keyname)
        {
            var spec = Specification<Increments>.Create(o => o.Key == keyname);
            var res = Get<Increments>(spec);
            if (res != null)
            {
                Remove(res);
            }
        }
        #endregion

        #region 事务管理

        /// <summary>
        /// Opens a new session on the client behind _db, starts a transaction on it and raises the
        /// flag that Commit and Rollback check.
        /// </summary>
        public void BeginTransaction()
        {
            IMongoClient client = _db.Database().Client;
            _session?.Dispose();
            _session = client.StartSession();
            _session.StartTransaction();
            _inTransaction = true;
        }

        /// <summary>
        /// Only commits while the flag is set and a session exists, then clears the flag; the
        /// session itself stays open until Dispose.
        /// </summary>
        public void Commit()
        {
            if (_inTransaction && _session != null)
            {
                _session.CommitTransaction();
                _inTransaction = false;
            }
        }

        /// <summary>
        /// Same guard as Commit; aborts the open transaction and clears the flag, leaving the
        /// session for Dispose to release.
        /// </summary>
        public void Rollback()
        {
            if (_inTransaction && _session != null)
            {
                _session.AbortTransaction();
                _inTransaction = false;
            }
        }
        #endregion
    }
}
