/*
 * A composable query rule: SatisfiedBy yields the predicate expression, and And, Or and Not return
 * new specifications built from this one.
 */
using System;
using System.Linq.Expressions;

namespace DrabeNex.DccService.Framework.Connector.DBLite.Specifications
{
    public interface ISpecification<TEntity> where TEntity : class
    {
        Expression<Func<TEntity, bool>> SatisfiedBy();

        ISpecification<TEntity> And(ISpecification<TEntity> other);

        ISpecification<TEntity> Not();

        ISpecification<TEntity> Or(ISpecification<TEntity> other);
         
    }
}
