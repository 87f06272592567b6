// Stands in for DbLinq: runs LINQ queries on a Table<T> as SQL over the context's connection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DbLinq.Data.Linq
{
	internal sealed class QueryProvider : IQueryProvider
	{
		public static readonly QueryProvider Instance = new QueryProvider();

		public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
		{
			return new Query<TElement>(expression);
		}

		public IQueryable CreateQuery(Expression expression)
		{
			Type element = ElementTypeOf(expression.Type);
			return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(element), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { expression }, null);
		}

		public TResult Execute<TResult>(Expression expression)
		{
			return (TResult)Run(expression, false);
		}

		public object Execute(Expression expression)
		{
			return Run(expression, false);
		}

		/// <summary>
		/// Splits the expression into the Queryable calls made on a table, outermost last, and
		/// lets the table run them. A sequence gives an IEnumerable, otherwise the terminal
		/// operator's value.
		/// </summary>
		public object Run(Expression expression, bool sequence)
		{
			var chain = new List<MethodCallExpression>();
			Expression node = expression;
			while (node is MethodCallExpression && ((MethodCallExpression)node).Method.DeclaringType == typeof(Queryable))
			{
				chain.Insert(0, (MethodCallExpression)node);
				node = ((MethodCallExpression)node).Arguments[0];
			}
			var constant = node as ConstantExpression;
			var root = constant == null ? null : constant.Value as IQueryRoot;
			if (root == null)
				throw new NotSupportedException("Query does not start at a table: " + expression);
			return root.Run(chain, sequence);
		}

		private static Type ElementTypeOf(Type sequenceType)
		{
			if (sequenceType.IsGenericType && sequenceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
				return sequenceType.GetGenericArguments()[0];
			foreach (Type candidate in sequenceType.GetInterfaces())
			{
				if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IEnumerable<>))
					return candidate.GetGenericArguments()[0];
			}
			throw new ArgumentException("Not a sequence: " + sequenceType);
		}
	}

	/// <summary>
	/// A query built on a table; it runs each time it is enumerated.
	/// </summary>
	internal sealed class Query<T> : IOrderedQueryable<T>
	{
		private readonly Expression expression;

		public Query(Expression expression)
		{
			this.expression = expression;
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

		public IEnumerator<T> GetEnumerator()
		{
			return ((IEnumerable<T>)QueryProvider.Instance.Run(expression, true)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// Runs the leading operators that SQL can do exactly (Where parts on text and number columns,
	/// OrderBy on number columns, and LIMIT/COUNT/EXISTS for the terminal operator) in SQLite,
	/// and everything after them with LINQ to objects over the rows read.
	/// </summary>
	internal static class QueryRunner<T> where T : class
	{
		public static object Run(DataContext context, IList<MethodCallExpression> chain, bool sequence)
		{
			var select = new SqlSelect(EntityMapping.Get(typeof(T)), context.Vendor);
			var residual = new List<Func<T, bool>>();
			int end = sequence ? chain.Count : chain.Count - 1;
			int i = 0;
			while (i < end)
			{
				int used = Push(chain, i, select, residual);
				if (used == 0)
					break;
				i += used;
			}

			if (!sequence)
			{
				MethodCallExpression terminal = chain[end];
				LambdaExpression predicate = terminal.Arguments.Count == 2 ? LambdaOf(terminal, 1) : null;
				bool onlySelects = true;
				for (int k = i; k < end; k++)
				{
					LambdaExpression selector = chain[k].Method.Name == "Select" ? LambdaOf(chain[k], 1) : null;
					onlySelects &= selector != null && selector.Parameters.Count == 1;
				}
				bool predicateInSql = false;
				if (predicate != null && predicate.Parameters.Count == 1 && i == end)
				{
					// The parts SQL can do filter the rows read; the terminal operator still applies
					// its whole predicate to them.
					predicateInSql = AddWhere(select, predicate).Count == 0;
				}
				bool exact = residual.Count == 0 && (predicate == null ? onlySelects : predicateInSql);
				if (exact)
				{
					switch (terminal.Method.Name)
					{
						case "Count":
							return (int)Count(context, select);
						case "LongCount":
							return Count(context, select);
						case "Any":
							select.Limit = 1;
							return Count(context, select) > 0;
						case "First":
						case "FirstOrDefault":
							select.Limit = 1;
							break;
						case "Single":
						case "SingleOrDefault":
							select.Limit = 2;
							break;
					}
				}
			}

			List<T> rows = Load(context, select);
			foreach (Func<T, bool> filter in residual)
				rows = rows.Where(filter).ToList();
			if (i == chain.Count)
				return rows;

			IQueryable<T> local = rows.AsQueryable();
			Expression current = Expression.Constant(local);
			for (int k = i; k < chain.Count; k++)
				current = Expression.Call(chain[k].Method, new[] { current }.Concat(chain[k].Arguments.Skip(1)));
			return sequence ? (object)local.Provider.CreateQuery(current) : local.Provider.Execute(current);
		}

		/// <summary>
		/// Takes chain[i] (with the ThenBy calls after an OrderBy) into the SQL statement and says
		/// how many calls it took; 0 when the rest has to run in memory.
		/// </summary>
		private static int Push(IList<MethodCallExpression> chain, int i, SqlSelect select, List<Func<T, bool>> residual)
		{
			MethodCallExpression call = chain[i];
			switch (call.Method.Name)
			{
				case "Where":
				{
					LambdaExpression predicate = LambdaOf(call, 1);
					if (predicate == null || predicate.Parameters.Count != 1)
						return 0;
					// Parts SQL cannot do exactly are checked on the rows read, in their order.
					foreach (Expression part in AddWhere(select, predicate))
						residual.Add(Expression.Lambda<Func<T, bool>>(part, predicate.Parameters).Compile());
					return 1;
				}
				case "OrderBy":
				case "OrderByDescending":
				{
					var keys = new List<string>();
					int used = 0;
					do
					{
						MethodCallExpression order = chain[i + used];
						string key = order.Arguments.Count == 2 ? select.OrderKey(LambdaOf(order, 1)) : null;
						if (key == null)
							return 0;
						keys.Add(key + (order.Method.Name.EndsWith("Descending") ? " DESC" : " ASC"));
						used++;
					}
					while (i + used < chain.Count && chain[i + used].Method.Name.StartsWith("ThenBy"));
					// A later OrderBy sorts stably, so the earlier order breaks its ties.
					select.OrderBy = keys.Concat(select.OrderBy).ToList();
					return used;
				}
				case "Select":
				{
					LambdaExpression selector = LambdaOf(call, 1);
					return selector != null && selector.Parameters.Count == 1 && selector.Body == selector.Parameters[0] ? 1 : 0;
				}
				default:
					return 0;
			}
		}

		/// <summary>
		/// Adds the parts of the predicate that SQL can do exactly to the WHERE clause and returns
		/// the other parts, in their order.
		/// </summary>
		private static List<Expression> AddWhere(SqlSelect select, LambdaExpression predicate)
		{
			var rest = new List<Expression>();
			foreach (Expression part in Conjuncts(predicate.Body))
			{
				string sql = select.Translate(part, predicate.Parameters[0]);
				if (sql != null)
					select.Where.Add(sql);
				else
					rest.Add(part);
			}
			return rest;
		}

		private static long Count(DataContext context, SqlSelect select)
		{
			string sql = "SELECT COUNT(*) FROM (" + select.ToSql("1") + ")";
			return context.WithConnection(conn =>
			{
				using (IDbCommand command = DataContext.CreateCommand(conn, sql, select.Args))
					return Convert.ToInt64(command.ExecuteScalar());
			});
		}

		private static List<T> Load(DataContext context, SqlSelect select)
		{
			EntityMapping mapping = select.Mapping;
			string sql = select.ToSql(string.Join(", ", mapping.Columns.Select(c => context.Vendor.GetSqlName(c.Name))));
			return context.WithConnection(conn =>
			{
				var rows = new List<T>();
				using (IDbCommand command = DataContext.CreateCommand(conn, sql, select.Args))
				using (IDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var entity = (T)Activator.CreateInstance(typeof(T), true);
						for (int c = 0; c < mapping.Columns.Count; c++)
							mapping.Columns[c].SetValue(entity, EntityMapping.Read(reader, c, mapping.Columns[c].Type));
						rows.Add((T)context.Attach(entity, mapping));
					}
				}
				return rows;
			});
		}

		private static LambdaExpression LambdaOf(MethodCallExpression call, int argument)
		{
			Expression e = call.Arguments[argument];
			while (e.NodeType == ExpressionType.Quote)
				e = ((UnaryExpression)e).Operand;
			return e as LambdaExpression;
		}

		private static IEnumerable<Expression> Conjuncts(Expression e)
		{
			if (e.NodeType == ExpressionType.AndAlso)
			{
				var and = (BinaryExpression)e;
				return Conjuncts(and.Left).Concat(Conjuncts(and.Right));
			}
			return new[] { e };
		}
	}
}
