// Stands in for DbLinq: the [Table]/[Column] mapping of an entity class, and value conversion.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DbLinq.Data.Linq
{
	/// <summary>
	/// One [Column] property: its column name and the field (Storage) that holds the value.
	/// </summary>
	internal sealed class ColumnMapping
	{
		public string Name;
		public Type Type;
		public bool IsPrimaryKey;
		public bool IsDbGenerated;
		public AutoSync AutoSync;
		public FieldInfo Field;

		public object GetValue(object entity)
		{
			return Field.GetValue(entity);
		}

		/// <summary>
		/// Writes the Storage field, so no change notification fires. A null for a non-nullable
		/// value type leaves the type's default.
		/// </summary>
		public void SetValue(object entity, object value)
		{
			if (value == null && Type.IsValueType && Nullable.GetUnderlyingType(Type) == null)
				value = Activator.CreateInstance(Type);
			Field.SetValue(entity, value);
		}
	}

	internal sealed class EntityMapping
	{
		private static readonly ConcurrentDictionary<Type, EntityMapping> cache = new ConcurrentDictionary<Type, EntityMapping>();

		public Type EntityType;
		public string TableName;
		public List<ColumnMapping> Columns = new List<ColumnMapping>();
		public List<ColumnMapping> PrimaryKey;
		private Dictionary<string, ColumnMapping> byMember = new Dictionary<string, ColumnMapping>();

		public static EntityMapping Get(Type entityType)
		{
			return cache.GetOrAdd(entityType, t => new EntityMapping(t));
		}

		private EntityMapping(Type entityType)
		{
			EntityType = entityType;
			var table = (TableAttribute)entityType.GetCustomAttributes(typeof(TableAttribute), true).FirstOrDefault();
			if (table == null)
				throw new InvalidOperationException(entityType.FullName + " has no [Table] attribute.");
			TableName = string.IsNullOrEmpty(table.Name) ? entityType.Name : table.Name;

			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (PropertyInfo property in entityType.GetProperties(flags))
			{
				var column = (ColumnAttribute)property.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault();
				if (column == null)
					continue;

				var map = new ColumnMapping
				{
					Name = string.IsNullOrEmpty(column.Name) ? property.Name : column.Name,
					Type = property.PropertyType,
					IsPrimaryKey = column.IsPrimaryKey,
					IsDbGenerated = column.IsDbGenerated,
					AutoSync = column.AutoSync,
					Field = entityType.GetField(column.Storage, flags),
				};
				if (map.Field == null)
					throw new InvalidOperationException("Storage field " + column.Storage + " not found on " + entityType.FullName + ".");
				Columns.Add(map);
				byMember[property.Name] = map;
			}
			PrimaryKey = Columns.Where(c => c.IsPrimaryKey).ToList();
		}

		/// <summary>
		/// The column a member access in a query names, or null if the member is not mapped.
		/// </summary>
		public ColumnMapping FindColumn(MemberInfo member)
		{
			ColumnMapping map;
			if (member.DeclaringType != null && member.DeclaringType.IsAssignableFrom(EntityType) && byMember.TryGetValue(member.Name, out map))
				return map;
			return null;
		}

		/// <summary>
		/// Identity of a row for the context's identity map; null when no primary key is mapped.
		/// </summary>
		public string GetKey(object entity)
		{
			if (PrimaryKey.Count == 0)
				return null;
			var key = new StringBuilder(EntityType.FullName);
			foreach (ColumnMapping column in PrimaryKey)
				key.Append('\u0001').Append(Convert.ToString(column.GetValue(entity), CultureInfo.InvariantCulture));
			return key.ToString();
		}

		public object[] Snapshot(object entity)
		{
			var values = new object[Columns.Count];
			for (int i = 0; i < Columns.Count; i++)
			{
				object value = Columns[i].GetValue(entity);
				var bytes = value as byte[];
				values[i] = bytes != null ? bytes.Clone() : value;
			}
			return values;
		}

		public static bool SameValue(object a, object b)
		{
			var ba = a as byte[];
			var bb = b as byte[];
			if (ba != null && bb != null)
				return ba.SequenceEqual(bb);
			return Equals(a, b);
		}

		/// <summary>
		/// Reads column i of the current row as the member type wants it.
		/// </summary>
		public static object Read(IDataReader reader, int i, Type memberType)
		{
			if (reader.IsDBNull(i))
				return null;
			object raw;
			try
			{
				raw = reader.GetValue(i);
			}
			catch (FormatException)
			{
				// A DATETIME column holding a julian day number: the provider cannot parse it as
				// text, so it is read as the number it is.
				raw = reader.GetDouble(i);
			}
			return ToMemberType(raw, memberType);
		}

		public static object ToMemberType(object raw, Type memberType)
		{
			if (raw == null || raw is DBNull)
				return null;
			Type type = Nullable.GetUnderlyingType(memberType) ?? memberType;
			if (type.IsInstanceOfType(raw))
				return raw;

			if (type == typeof(DateTime))
			{
				if (raw is string)
					return DateTime.Parse((string)raw, CultureInfo.InvariantCulture);
				// Numbers in a date column are julian day numbers (what SQLite's julianday() gives).
				return DateTime.FromOADate(Convert.ToDouble(raw, CultureInfo.InvariantCulture) - 2415018.5);
			}
			if (type == typeof(string))
			{
				if (raw is byte[])
					return Encoding.UTF8.GetString((byte[])raw);
				if (raw is DateTime)
					return ((DateTime)raw).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
				return Convert.ToString(raw, CultureInfo.InvariantCulture);
			}
			if (type == typeof(byte[]) && raw is string)
				return Encoding.UTF8.GetBytes((string)raw);
			return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A member value as a command parameter value.
		/// </summary>
		public static object ToDbValue(object value)
		{
			return value ?? DBNull.Value;
		}
	}
}
