/*
 * Backend-neutral data access over aggregate roots: lookups by key or specification, JSON-string
 * queries, paged reads driven by PageInfo, adds, updates, removals, named integer counters and
 * transactions. Every generic member requires a class that implements IAggregateRoot and has a
 * parameterless constructor. Each one also takes an optional collectionName that defaults to an
 * empty string and always comes last, except in the untyped Query.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using System.Threading.Tasks;

namespace DrabeNex.DccService.Framework.Connector.DBLite.Adapters
{
    public interface IDBContextAdapter
    {
        void DropCollection(string collectionName);

        void DropIncrement(string keyname);

        /// <summary>
        /// BeginTransaction, Commit and Rollback are separate calls, so the caller opens, closes
        /// and undoes a unit of work itself.
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// Exists answers only yes or no for a specification, without returning the entity.
        /// </summary>
        bool Exists<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        /// <summary>
        /// This overload takes two sort keys, each with its own SortOrder, in the order they are
        /// passed.
        /// </summary>
        IQueryable<TAggregateRoot> GetAll<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate1, SortOrder sortOrder1, Expression<Func<TAggregateRoot, object>> sortPredicate2, SortOrder sortOrder2, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        /// <summary>
        /// GetIncrement takes only the key name, while GetNextIncrement also takes a starting value
        /// and a step, both 1 by default.
        /// </summary>
        int GetIncrement(string keyname);

        /// <summary>
        /// Paged reads take a PageInfo as their first argument, ahead of the filter and sort
        /// arguments.
        /// </summary>
        IQueryable<TAggregateRoot> GetPaged<TAggregateRoot>(PageInfo pi, ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        IQueryable<TAggregateRoot> GetPaged<TAggregateRoot>(PageInfo pi, ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate1, SortOrder sortOrder1, Expression<Func<TAggregateRoot, object>> sortPredicate2, SortOrder sortOrder2, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        int GetNextIncrement(string keyname, int init = 1, int step = 1);

        void Commit();

        TAggregateRoot Get<TAggregateRoot>(string key, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        TAggregateRoot Get<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        TAggregateRoot Get<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Expression<Func<TAggregateRoot, object>> sortPredicate, SortOrder sortOrder, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        /// <summary>
        /// Add returns a string, and AddAsync a Task&lt;string&gt;, which is the same type as
        /// IAggregateRoot.ID.
        /// </summary>
        string Add<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        Task<string> AddAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        void AddMany<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        Task AddManyAsync<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();


        /// <summary>
        /// These queries take the filter and the sort as JSON text; jsonSort defaults to an empty
        /// string.
        /// </summary>
        List<TAggregateRoot> Query<TAggregateRoot>(string jsonQuery, string jsonSort = "", string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();
        List<TAggregateRoot> Query<TAggregateRoot>(PageInfo pager, string jsonQuery, string jsonSort = "", string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        /// <summary>
        /// The untyped overload returns a List&lt;object&gt;, requires collectionName, and takes it
        /// second, before jsonQuery.
        /// </summary>
        List<object> Query(PageInfo pager,string collectionName,  string jsonQuery, string jsonSort = "");


        /// <summary>
        /// Each key in updates is an expression selecting a member, and each value is what to write
        /// there. Upsert is false unless it is requested.
        /// </summary>
        long Update<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new();

        long Update<TAggregateRoot>(TAggregateRoot entity, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new();

        Task UpdateAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new();

        Task UpdateAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new();

        /// <summary>
        /// UpdateMany with a specification returns a long, while the list overload below returns
        /// nothing.
        /// </summary>
        long UpdateMany<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new();

        void UpdateMany<TAggregateRoot>(List<TAggregateRoot> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new();

        Task UpdateManyAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, Dictionary<Expression<Func<TAggregateRoot, object>>, object> updates, string collectionName = "", bool upsert = false) where TAggregateRoot : class, IAggregateRoot, new();


        long Remove<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        Task RemoveAsync<TAggregateRoot>(TAggregateRoot entity, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        long RemoveMany<TAggregateRoot>(List<TAggregateRoot> entities, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        /// <summary>
        /// RemoveManyAsync selects by specification, whereas RemoveMany takes a list of entities.
        /// </summary>
        Task RemoveManyAsync<TAggregateRoot>(ISpecification<TAggregateRoot> specification, string collectionName = "") where TAggregateRoot : class, IAggregateRoot, new();

        void Rollback();


        void Dispose();

        /// <summary>
        /// Both Dispose(), with no arguments, and Dispose(bool disposing) are part of the public
        /// contract.
        /// </summary>
        void Dispose(bool disposing);
    }
}
