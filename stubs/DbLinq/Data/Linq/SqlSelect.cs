// Stands in for DbLinq: builds the parameterized SELECT for a query on one table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using DbLinq.Vendor;

namespace DbLinq.Data.Linq
{
	/// <summary>
	/// Translates only what SQLite computes exactly as C# would: comparisons of text and number
	/// columns with each other and with values worked out beforehand (== and != through IS / IS
	/// NOT, so null equals null as in C#), relational operators on numbers, and &&, ||, ! of those.
	/// Dates, blobs and method calls on columns are left to the caller to do in memory.
	/// </summary>
	internal sealed class SqlSelect
	{
		private readonly IVendor vendor;
		public readonly EntityMapping Mapping;
		public readonly List<string> Where = new List<string>();
		public List<string> OrderBy = new List<string>();
		public int? Limit;
		public readonly List<object> Args = new List<object>();

		public SqlSelect(EntityMapping mapping, IVendor vendor)
		{
			Mapping = mapping;
			this.vendor = vendor;
		}

		public string ToSql(string selectList)
		{
			string sql = "SELECT " + selectList + " FROM " + vendor.GetSqlName(Mapping.TableName);
			if (Where.Count > 0)
				sql += " WHERE " + string.Join(" AND ", Where);
			if (OrderBy.Count > 0)
				sql += " ORDER BY " + string.Join(", ", OrderBy);
			if (Limit != null)
			{
				Args.Add(Limit);
				sql += " LIMIT @p" + (Args.Count - 1);
			}
			return sql;
		}

		/// <summary>
		/// SQL for a boolean expression over the row parameter, or null (and no parameters added)
		/// when it cannot be done exactly.
		/// </summary>
		public string Translate(Expression body, ParameterExpression row)
		{
			int mark = Args.Count;
			string sql = Bool(body, row);
			if (sql == null)
				Args.RemoveRange(mark, Args.Count - mark);
			return sql;
		}

		/// <summary>
		/// ORDER BY term for a key selector naming a number column, else null (text and dates sort
		/// differently in SQLite than in .NET).
		/// </summary>
		public string OrderKey(LambdaExpression key)
		{
			if (key == null || key.Parameters.Count != 1)
				return null;
			ColumnMapping column = ColumnOf(key.Body, key.Parameters[0]);
			return column != null && IsNumber(column.Type) ? vendor.GetSqlName(column.Name) : null;
		}

		private string Bool(Expression e, ParameterExpression row)
		{
			if (e.Type != typeof(bool))
				return null;
			if (!DependsOn(e, row))
			{
				object value;
				if (!TryEvaluate(e, out value))
					return null;
				return (bool)value ? "1" : "0";
			}
			switch (e.NodeType)
			{
				case ExpressionType.AndAlso:
				case ExpressionType.OrElse:
				{
					var binary = (BinaryExpression)e;
					string left = Bool(binary.Left, row);
					string right = left == null ? null : Bool(binary.Right, row);
					if (right == null)
						return null;
					return "(" + left + (e.NodeType == ExpressionType.AndAlso ? " AND " : " OR ") + right + ")";
				}
				case ExpressionType.Not:
				{
					// A comparison with NULL is NULL in SQL and false in C#; IFNULL makes it false
					// before it is negated.
					string operand = Bool(((UnaryExpression)e).Operand, row);
					return operand == null ? null : "NOT IFNULL(" + operand + ", 0)";
				}
				case ExpressionType.Equal:
				case ExpressionType.NotEqual:
				case ExpressionType.LessThan:
				case ExpressionType.LessThanOrEqual:
				case ExpressionType.GreaterThan:
				case ExpressionType.GreaterThanOrEqual:
					return Compare((BinaryExpression)e, row);
				default:
					return null;
			}
		}

		private string Compare(BinaryExpression e, ParameterExpression row)
		{
			bool leftNumber, rightNumber = false;
			string left = Operand(e.Left, row, out leftNumber);
			string right = left == null ? null : Operand(e.Right, row, out rightNumber);
			if (right == null)
				return null;
			switch (e.NodeType)
			{
				case ExpressionType.Equal:
					return "(" + left + " IS " + right + ")";
				case ExpressionType.NotEqual:
					return "(" + left + " IS NOT " + right + ")";
			}
			if (!leftNumber || !rightNumber)
				return null;
			switch (e.NodeType)
			{
				case ExpressionType.LessThan:
					return "(" + left + " < " + right + ")";
				case ExpressionType.LessThanOrEqual:
					return "(" + left + " <= " + right + ")";
				case ExpressionType.GreaterThan:
					return "(" + left + " > " + right + ")";
				default:
					return "(" + left + " >= " + right + ")";
			}
		}

		/// <summary>
		/// A text or number column of the row, or a value not depending on the row (as a
		/// parameter).
		/// </summary>
		private string Operand(Expression e, ParameterExpression row, out bool number)
		{
			number = false;
			if (!DependsOn(e, row))
			{
				object value;
				if (!TryEvaluate(e, out value))
					return null;
				if (value != null && value.GetType() != typeof(string) && !IsNumber(value.GetType()))
					return null;
				number = value == null || IsNumber(value.GetType());
				Args.Add(value);
				return "@p" + (Args.Count - 1);
			}
			ColumnMapping column = ColumnOf(e, row);
			if (column == null || (column.Type != typeof(string) && !IsNumber(column.Type)))
				return null;
			number = IsNumber(column.Type);
			return vendor.GetSqlName(column.Name);
		}

		/// <summary>
		/// The mapped column that e reads from the row, looking through conversions that keep the
		/// value (int to int?, int to long, ...).
		/// </summary>
		private ColumnMapping ColumnOf(Expression e, ParameterExpression row)
		{
			while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked)
			{
				var convert = (UnaryExpression)e;
				if (!KeepsValue(convert.Operand.Type, convert.Type))
					return null;
				e = convert.Operand;
			}
			var member = e as MemberExpression;
			if (member == null || member.Expression != row)
				return null;
			return Mapping.FindColumn(member.Member);
		}

		private static bool KeepsValue(Type from, Type to)
		{
			from = Nullable.GetUnderlyingType(from) ?? from;
			to = Nullable.GetUnderlyingType(to) ?? to;
			if (from == to)
				return true;
			Type[] widening = { typeof(byte), typeof(short), typeof(int), typeof(long), typeof(double) };
			int a = Array.IndexOf(widening, from);
			int b = Array.IndexOf(widening, to);
			return a >= 0 && b >= 0 && a <= b;
		}

		private static bool IsNumber(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) || type == typeof(double);
		}

		/// <summary>
		/// Works out an expression that does not depend on the row. A value that cannot be worked
		/// out (it throws) leaves the expression to LINQ to objects, which throws where C# would.
		/// </summary>
		private static bool TryEvaluate(Expression e, out object value)
		{
			try
			{
				value = Evaluate(e);
				return true;
			}
			catch (Exception)
			{
				value = null;
				return false;
			}
		}

		private static object Evaluate(Expression e)
		{
			var constant = e as ConstantExpression;
			if (constant != null)
				return constant.Value;
			var member = e as MemberExpression;
			if (member != null && (member.Member is FieldInfo || member.Member is PropertyInfo))
			{
				object target = member.Expression == null ? null : Evaluate(member.Expression);
				if (target != null || member.Expression == null)
				{
					var field = member.Member as FieldInfo;
					return field != null ? field.GetValue(target) : ((PropertyInfo)member.Member).GetValue(target, null);
				}
			}
			Type converted = Nullable.GetUnderlyingType(e.Type) ?? e.Type;
			if (e.NodeType == ExpressionType.Convert && converted.IsPrimitive)
			{
				object operand = Evaluate(((UnaryExpression)e).Operand);
				if (operand != null)
					return Convert.ChangeType(operand, converted, System.Globalization.CultureInfo.InvariantCulture);
				if (converted != e.Type)
					return null;
			}
			return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile()();
		}

		private static bool DependsOn(Expression e, ParameterExpression row)
		{
			var finder = new ParameterFinder(row);
			finder.Visit(e);
			return finder.Found;
		}

		private sealed class ParameterFinder : ExpressionVisitor
		{
			private readonly ParameterExpression row;
			public bool Found;

			public ParameterFinder(ParameterExpression row)
			{
				this.row = row;
			}

			protected override Expression VisitParameter(ParameterExpression node)
			{
				if (node == row)
					Found = true;
				return node;
			}
		}
	}
}
