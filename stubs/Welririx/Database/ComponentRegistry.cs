// Stand-in of the Welririx framework's component registry: maps a component moniker (the class's full
// name, "Welririx.CDR.Planning.Inspection") and a component interface (IInspection) to the stand-in class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core.AccessControl;

namespace Welririx.Core.Business
{
	internal static class ComponentRegistry
	{
		private static readonly Type[] m_Classes = typeof(Component).Assembly.GetTypes()
			.Where(t => t.IsSubclassOf(typeof(Component)) && !t.IsAbstract && !t.IsGenericTypeDefinition).ToArray();

		/// <summary>The class behind a moniker, or null.</summary>
		public static Type ClassOf(string moniker)
		{
			return m_Classes.FirstOrDefault(t => t.FullName == moniker);
		}

		/// <summary>The class implementing an interface (or the class itself), or null.</summary>
		public static Type ClassOf(Type type)
		{
			if (!type.IsInterface)
			{
				return type.IsSubclassOf(typeof(Component)) && !type.IsAbstract ? type : null;
			}
			return m_Classes.FirstOrDefault(t => type.IsAssignableFrom(t) && t.GetInterfaces().Contains(type) && t.Name == type.Name.Substring(1))
				?? m_Classes.FirstOrDefault(t => type.IsAssignableFrom(t));
		}

		public static Component Create(Type type, IAccessUser user)
		{
			Type found = ClassOf(type);
			if (found == null)
			{
				throw new ArgumentException("No component class for " + type.FullName);
			}
			Component component = (Component)Activator.CreateInstance(found);
			component.User = user;
			return component;
		}

		/// <summary>The component behind a moniker, or null when no class has that name.</summary>
		public static Component Create(string moniker, IAccessUser user)
		{
			Type found = ClassOf(moniker);
			return found != null ? Create(found, user) : null;
		}

		/// <summary>A component of the class whose rows the table holds.</summary>
		public static Component CreateForTable(string table, IAccessUser user)
		{
			Type found = m_Classes.FirstOrDefault(t => t.Name == table && !typeof(IEnumerable).IsAssignableFrom(t));
			if (found == null)
			{
				throw new ArgumentException("No component class for the table " + table);
			}
			return Create(found, user);
		}

		/// <summary>The (table, column) pairs of every reference property that can point to a row of the class.</summary>
		public static IEnumerable<KeyValuePair<string, string>> ReferencesTo(Type type)
		{
			foreach (Type owner in m_Classes.Where(t => !typeof(IEnumerable).IsAssignableFrom(t)))
			{
				foreach (PropertyInfo property in owner.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (property.CanWrite && property.PropertyType.IsInterface && property.PropertyType.IsAssignableFrom(type)
						&& typeof(IComponent).IsAssignableFrom(property.PropertyType))
					{
						yield return new KeyValuePair<string, string>(owner.Name, property.Name);
					}
				}
			}
		}
	}
}
