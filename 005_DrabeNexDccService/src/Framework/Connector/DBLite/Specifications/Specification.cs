/*
 * A query rule built from a predicate expression. And, Or and Not make new rules whose predicate is
 * one lambda: the other rule's parameter is replaced by this rule's, so query translators (LiteDB,
 * MongoDB) see a plain expression instead of an invocation of another lambda.
 */
using System.Linq.Expressions;

namespace DrabeNex.DccService.Framework.Connector.DBLite.Specifications
{
    public class Specification<TEntity> : ISpecification<TEntity> where TEntity : class
    {
        /// <summary>
        /// The parameterless constructor leaves this null, so a subclass built that way has to
        /// override SatisfiedBy. And, Or and Not read the predicate only through SatisfiedBy.
        /// </summary>
        private readonly Expression<Func<TEntity, bool>> _predicate;

        protected Specification()
        {
        }

        protected Specification(Expression<Func<TEntity, bool>> predicate)
        {
            _predicate = predicate;
        }

        public static Specification<TEntity> Create(Expression<Func<TEntity, bool>> predicate)
        {
            return new Specification<TEntity>(predicate);
        }

        public virtual Expression<Func<TEntity, bool>> SatisfiedBy()
        {
            return _predicate;
        }

        public Specification<TEntity> And(ISpecification<TEntity> other)
        {
            return Combine(other, Expression.AndAlso);
        }

        public Specification<TEntity> Or(ISpecification<TEntity> other)
        {
            return Combine(other, Expression.OrElse);
        }

        /// <summary>
        /// The body is negated under its own parameters, so no parameter replacement is needed. The
        /// result is a plain Specification, not the subclass.
        /// </summary>
        public Specification<TEntity> Not()
        {
            var predicate = SatisfiedBy();
            return Create(Expression.Lambda<Func<TEntity, bool>>(Expression.Not(predicate.Body), predicate.Parameters));
        }

        /// <summary>
        /// These explicit interface members return the same combined Specification objects, so
        /// chaining through ISpecification gives the same predicates.
        /// </summary>
        ISpecification<TEntity> ISpecification<TEntity>.And(ISpecification<TEntity> other) => And(other);

        ISpecification<TEntity> ISpecification<TEntity>.Or(ISpecification<TEntity> other) => Or(other);

        ISpecification<TEntity> ISpecification<TEntity>.Not() => Not();

        /// <summary>
        /// The right-hand parameter is rewritten to the left one, and the result keeps the left
        /// parameters. For example, x =&gt; x.Age &gt; 18 And y =&gt; y.Name == "a" becomes x =&gt;
        /// x.Age &gt; 18 &amp;&amp; x.Name == "a".
        /// </summary>
        private Specification<TEntity> Combine(ISpecification<TEntity> other, Func<Expression, Expression, BinaryExpression> merge)
        {
            var left = SatisfiedBy();
            var right = other.SatisfiedBy();
            var rightBody = new ParameterReplacer(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Create(Expression.Lambda<Func<TEntity, bool>>(merge(left.Body, rightBody), left.Parameters));
        }

        private sealed class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Matching is by reference, so only the exact ParameterExpression instance given
                // is swapped. Another parameter with the same name and type is left as it is.
                return node == _from ? _to : base.VisitParameter(node);
            }
        }
    }
}
