// Stand-in of the CDR database's query evaluation: where operatives (DBOperativeCollection) run against
// components. A path such as "Inspection.InspectionType.Code" is followed through the component's
// properties (a first segment naming the entity is skipped); a blank value (null, "", " ", a reference to
// no row) matches IsNull, Is "null" and EqualsTo " " or "" alike; a yes/no field compares with "Y" and "N".
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
	internal static class Query
	{
		// The database columns that free-form terms (IDOpFreeForm " TABLE.COLUMN = 'value'") name, by their common ids.
		private static readonly System.Collections.Generic.Dictionary<string, string> m_Columns = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "PLANINSP.RESULT", "Inspection.InspectionResult" }
		};
		private static readonly Regex FreeFormTerm = new Regex(@"^\s*(\w+\.\w+)\s*=\s*'((?:[^']|'')*)'\s*$");

		/// <summary>True when the component satisfies every operative (joined by And; a nested group by its own joins).</summary>
		public static bool Matches(object component, IDBOperativeCollection wheres)
		{
			return wheres == null || Matches(component, wheres, Concatinator.And);
		}

		private static bool Matches(object component, IDBOperativeCollection operatives, Concatinator join)
		{
			bool? result = null;
			foreach (IDOperative operative in operatives)
			{
				bool value;
				Concatinator outer = join;
				IDOpNestCollection nest = operative as IDOpNestCollection;
				IDOperativeByCommonID term = operative as IDOperativeByCommonID;
				IDOpExpression expression = operative as IDOpExpression;
				IDOpFreeForm freeForm = operative as IDOpFreeForm;
				Match freeFormTerm = freeForm != null ? FreeFormTerm.Match(freeForm.Text) : null;
				if (nest != null)
				{
					value = Matches(component, nest.Operatives, nest.InnerConcatinator == Concatinator.End ? Concatinator.And : nest.InnerConcatinator);
					outer = nest.OuterConcatinator == Concatinator.Or ? Concatinator.Or : join;
				}
				else if (term != null && term.Operator.HasValue)
				{
					value = Compare(Evaluate(component, term.QualifiedCommonID), term.Operator.Value, term.Value);
				}
				else if (expression != null)
				{
					value = !expression.EntityType.IsInstanceOfType(component) || expression.Test(component);
				}
				else if (freeFormTerm != null && freeFormTerm.Success && m_Columns.ContainsKey(freeFormTerm.Groups[1].Value))
				{
					value = Compare(Evaluate(component, m_Columns[freeFormTerm.Groups[1].Value]), ComparisonOperator.EqualsTo, freeFormTerm.Groups[2].Value.Replace("''", "'"));
				}
				else
				{
					continue;
				}
				result = result == null ? value : outer == Concatinator.Or ? result.Value || value : result.Value && value;
			}
			return result ?? true;
		}

		/// <summary>The value at a property path; a component at the end of the path stands for itself.</summary>
		public static object Evaluate(object component, string path)
		{
			string[] segments = path.Split('.');
			object current = component;
			for (int i = 0; i < segments.Length && current != null; i++)
			{
				Component entity = current as Component;
				if (i == 0 && entity != null && entity.Property(segments[0]) == null && (segments[0] == entity.Table || segments.Length > 1))
				{
					continue;
				}
				if (entity == null || entity.Property(segments[i]) == null)
				{
					return null;
				}
				current = entity.GetValue(segments[i]);
			}
			return current;
		}

		public static bool IsBlank(object value)
		{
			Component component = value as Component;
			if (component != null)
			{
				return component.Key <= 1 && component.PrimaryKey is int;
			}
			return value == null || (value is string && ((string)value).Trim().Length == 0)
				|| (value is DateTime && (DateTime)value == NullDefault.DateTimeDefault);
		}

		public static bool Compare(object field, ComparisonOperator op, object value)
		{
			bool nullValue = value == null || (value is string && ((string)value).Trim().Length == 0)
				|| (value is string && string.Equals((string)value, "null", StringComparison.OrdinalIgnoreCase));
			switch (op)
			{
				case ComparisonOperator.IsNull:
					return IsBlank(field);
				case ComparisonOperator.IsNotNull:
					return !IsBlank(field);
				case ComparisonOperator.Is:
					return nullValue ? IsBlank(field) : Order(field, value) == 0;
				case ComparisonOperator.IsNot:
					return nullValue ? !IsBlank(field) : Order(field, value) != 0;
				case ComparisonOperator.EqualsTo:
					return nullValue ? IsBlank(field) : Order(field, value) == 0;
				case ComparisonOperator.NotEqual:
					return nullValue ? !IsBlank(field) : Order(field, value) != 0;
				case ComparisonOperator.Like:
					return Regex.IsMatch(Text(field), "^" + Regex.Escape(Text(value)).Replace("%", ".*").Replace("_", ".").Replace("\\?", ".") + "$",
						RegexOptions.IgnoreCase | RegexOptions.Singleline);
				case ComparisonOperator.Contains:
					return Compare(field, ComparisonOperator.Like, "%" + Text(value) + "%");
				case ComparisonOperator.GreaterThan:
					return !IsBlank(field) && Order(field, value) > 0;
				case ComparisonOperator.GreaterThanOrEqualTo:
					return !IsBlank(field) && Order(field, value) >= 0;
				case ComparisonOperator.LessThan:
					return !IsBlank(field) && Order(field, value) < 0;
				case ComparisonOperator.LessThanOrEqualTo:
					return !IsBlank(field) && Order(field, value) <= 0;
				case ComparisonOperator.EqualToArray:
					return Items(value).Any(item => Order(field, item) == 0);
				case ComparisonOperator.NotIn:
					return !Items(value).Any(item => Order(field, item) == 0);
				default:
					return false;
			}
		}

		private static System.Collections.Generic.IEnumerable<object> Items(object value)
		{
			return value is IEnumerable && !(value is string) ? ((IEnumerable)value).Cast<object>() : new[] { value };
		}

		/// <summary>A component compares by its key with a number and by its natural id with text.</summary>
		private static object Scalar(object field, object value)
		{
			Component component = field as Component;
			if (component == null)
			{
				return field;
			}
			if (value is string && !(component.PrimaryKey is int && int.TryParse((string)value, out int unused)))
			{
				return component.GetValue(component.IdField ?? "Code");
			}
			return component.PrimaryKey;
		}

		private static string Text(object value)
		{
			value = Scalar(value, "");
			return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
		}

		private static int Order(object field, object value)
		{
			field = Scalar(field, value);
			if (field is bool && (Equals(value, "Y") || Equals(value, "N")))
			{
				return ((bool)field).CompareTo(Equals(value, "Y"));
			}
			if (IsBlank(field) && IsBlank(value))
			{
				return 0;
			}
			if (field == null || value == null)
			{
				return field == null ? -1 : 1;
			}
			if (field is Enum || value is Enum)
			{
				return string.Compare(field.ToString(), value.ToString(), StringComparison.OrdinalIgnoreCase);
			}
			if (field is string || value is string && !(field is DateTime))
			{
				// a number or date field and the value typed as text: compared as numbers or dates
				object typed = null;
				try
				{
					typed = field is string ? null : Component.Convert(Text(value), Nullable.GetUnderlyingType(field.GetType()) ?? field.GetType());
				}
				catch (Exception)
				{
				}
				return typed is IComparable && !(typed is string) ? ((IComparable)field).CompareTo(typed) : string.Compare(Text(field), Text(value), StringComparison.OrdinalIgnoreCase);
			}
			try
			{
				object converted = Component.Convert(value, (Nullable.GetUnderlyingType(field.GetType()) ?? field.GetType()));
				return ((IComparable)field).CompareTo(converted);
			}
			catch (Exception)
			{
				return string.Compare(field.ToString(), value.ToString(), StringComparison.Ordinal);
			}
		}
	}
}

namespace Welririx.Core.Data
{
	/// <summary>A where term given as a predicate on the entity (DBOperativeCollection.Add&lt;T&gt;).</summary>
	internal class IDOpExpression : IDOperative
	{
		private readonly Func<object, bool> m_Test;

		public IDOpExpression(Type entityType, Func<object, bool> test)
		{
			EntityType = entityType;
			m_Test = test;
		}

		public Type EntityType { get; private set; }

		public bool Test(object component)
		{
			try
			{
				return m_Test(component);
			}
			catch (NullReferenceException)
			{
				return false;
			}
		}
	}
}
