/*
 * Abstract specification made from two other specifications, which subclasses expose as the left
 * and right operands; each subclass decides how the two are combined.
 */
namespace DrabeNex.DccService.Framework.Connector.DBLite.Specifications
{
    /// <summary>
    /// Specification that is composed out of two other specifications.
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    public abstract class CompositeSpecification<TEntity>
        : Specification<TEntity>
        where TEntity : class
    {
        public abstract ISpecification<TEntity> LeftSideSpecification 
        { 
            get; 
        }
        public abstract ISpecification<TEntity> RightSideSpecification
        {
            get;
        }
    }
}
