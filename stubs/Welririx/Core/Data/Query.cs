// Stand-in of the Welririx framework's query objects (Welririx.Core.Data): the operatives a component
// load, a data source or a search is given (columns, joins, where terms, nested groups, sort order).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Welririx.Core.Data
{
	// How a where term compares its field with its value. The module spells some operators in several
	// ways: the spellings are aliases of one member.
	public enum ComparisonOperator
	{
		EqualsTo,
		Equal = EqualsTo,
		EqualTo = EqualsTo,
		Equals = EqualsTo,
		NotEqual,
		Like,
		Contains,
		GreaterThan,
		GreaterThanOrEqualTo,
		GreaterThanEqual = GreaterThanOrEqualTo,
		GreaterThanOrEquals = GreaterThanOrEqualTo,
		LessThan,
		LessThanOrEqualTo,
		LessThanOrEquals = LessThanOrEqualTo,
		IsNull,
		IsNotNull,
		Is,
		IsNot,
		EqualToArray,
		NotIn
	}

	// How the operatives of a nested group are joined (inner) and how the group joins the rest (outer).
	public enum Concatinator
	{
		And,
		Or,
		End
	}

	// An operative naming a table (or column) by its database id, e.g. ("CDR.Planning", "PLANINSP");
	// the base of every operative.
	public class IDOperative
	{
		public IDOperative(string appId, string id)
		{
			AppId = appId;
			ID = id;
		}

		protected IDOperative()
		{
		}

		public string AppId { get; protected set; }
		public string ID { get; protected set; }
		public object Value { get; protected set; }
	}

	// An operative naming a field by its common id, a property path such as
	// "Inspection.PlanningApplication.ApplicationNumber": a column (no operator) or a where term.
	public class IDOperativeByCommonID : IDOperative
	{
		public IDOperativeByCommonID(string appId, string qualifiedCommonID)
		{
			AppId = appId;
			QualifiedCommonID = qualifiedCommonID;
		}

		public IDOperativeByCommonID(string appId, string qualifiedCommonID, ComparisonOperator comparisonOperator) : this(appId, qualifiedCommonID)
		{
			Operator = comparisonOperator;
		}

		public IDOperativeByCommonID(string appId, string qualifiedCommonID, ComparisonOperator comparisonOperator, object value) : this(appId, qualifiedCommonID, comparisonOperator)
		{
			Value = value;
		}

		public string QualifiedCommonID { get; set; }
		// Null for a column or sort operative.
		public ComparisonOperator? Operator { get; private set; }
	}

	// A where term written in SQL.
	public class IDOpFreeForm : IDOperative
	{
		public IDOpFreeForm(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}

	// A group of operatives: inner joined by Or unless said, the group joined to the rest by And (End).
	public class IDOpNestCollection : IDOperative
	{
		public IDOpNestCollection(IDBOperativeCollection operatives) : this(operatives, Concatinator.Or, Concatinator.End)
		{
		}

		public IDOpNestCollection(IDBOperativeCollection operatives, Concatinator innerConcatinator, Concatinator outerConcatinator)
		{
			Operatives = operatives;
			InnerConcatinator = innerConcatinator;
			OuterConcatinator = outerConcatinator;
		}

		public IDBOperativeCollection Operatives { get; private set; }
		public Concatinator InnerConcatinator { get; private set; }
		public Concatinator OuterConcatinator { get; private set; }
	}

	public interface IDBOperativeCollection : IEnumerable<IDOperative>
	{
		void Add(IDOperative operative);
	}

	// A collection that goes inside an IDOpNestCollection.
	public interface IDBOperativeCollectionNest : IDBOperativeCollection
	{
	}

	// Operatives joined by And.
	public class DBOperativeCollection : List<IDOperative>, IDBOperativeCollectionNest
	{
		// A where term given as a predicate on the entity, e.g. Add<IInspection>(x => x.IsAssigned).
		public void Add<T>(Expression<Func<T, bool>> predicate)
		{
			Func<T, bool> test = predicate.Compile();
			Add(new IDOpExpression(typeof(T), component => test((T)component)));
		}
	}
}
