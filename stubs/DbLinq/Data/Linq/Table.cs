// Stands in for DbLinq: Table<T>, the queryable rows of one mapped entity class in a DataContext.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DbLinq.Data.Linq
{
	/// <summary>
	/// What the query provider needs from the table a query starts at.
	/// </summary>
	internal interface IQueryRoot
	{
		object Run(IList<MethodCallExpression> chain, bool sequence);
	}

	public sealed class Table<T> : IQueryable<T>, IQueryRoot where T : class
	{
		private readonly DataContext context;
		private readonly Expression expression;

		internal Table(DataContext context)
		{
			this.context = context;
			expression = Expression.Constant(this);
		}

		public Type ElementType
		{
			get { return typeof(T); }
		}

		public Expression Expression
		{
			get { return expression; }
		}

		public IQueryProvider Provider
		{
			get { return QueryProvider.Instance; }
		}

		/// <summary>
		/// Queues the object; SubmitChanges inserts it.
		/// </summary>
		public void InsertOnSubmit(T entity)
		{
			context.QueueInsert(entity, EntityMapping.Get(typeof(T)));
		}

		public IEnumerator<T> GetEnumerator()
		{
			return ((IEnumerable<T>)QueryProvider.Instance.Run(expression, true)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		object IQueryRoot.Run(IList<MethodCallExpression> chain, bool sequence)
		{
			return QueryRunner<T>.Run(context, chain, sequence);
		}
	}
}
