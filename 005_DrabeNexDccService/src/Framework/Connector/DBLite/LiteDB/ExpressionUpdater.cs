/*
 * Sets the property chosen by a lambda such as x => x.Age to a value converted to that property's
 * type, e.g. "42" becomes 42.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace DrabeNex.DccService.Framework.Connector.DBLite.LiteDB;

public class ExpressionUpdater
{
    public static void Update<T>(T entity, Expression<Func<T, object>> selector, object value)
    {
        // Value-type properties appear wrapped in a Convert node, so the member is taken from its
        // operand.
        var member = (selector.Body as MemberExpression)
                 ?? ((UnaryExpression)selector.Body).Operand as MemberExpression;

        if (member?.Member is PropertyInfo prop)
        {
            prop.SetValue(entity, Convert.ChangeType(value, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
        }
    }
}    
