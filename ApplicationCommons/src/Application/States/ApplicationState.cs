/*
 * Defines a closed set of application lifecycle states as static instances, each with a trimmed
 * code and a description. Each instance registers itself in a shared code-keyed map from its
 * private constructor, which GetByCode, Codes and Values read. Equality is by code, not by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalordriver.ApplicationCommons.Application.States
{
	public sealed class ApplicationState
	{
		#region Static

		#region Values

		/// <summary>
		/// Static field initializers run in textual order, and these run before Map's backing field
		/// would get any value. That is why the constructor creates Map on first use; an
		/// initializer on Map, declared below, would run afterwards and discard these entries.
		/// </summary>
		public static readonly ApplicationState Starting = new ApplicationState("APP_STARTING",       "Приложение запускается");
		public static readonly ApplicationState Started = new ApplicationState("APP_STARTED",         "Приложение запущено");
		public static readonly ApplicationState Stopping = new ApplicationState("APP_STOPPING",       "Приложение остановливается");
		public static readonly ApplicationState Stopped = new ApplicationState("APP_STOPPED",         "Приложение остановлено");
		public static readonly ApplicationState ErrorOccured = new ApplicationState("APP_ERROR",      "Произошла ошибка");

		#endregion

		#region Map

		private static Dictionary<string, ApplicationState> Map { get; set; }

		#endregion

		#region Codes

		public static List<string> Codes
		{
			get
			{
				// Each call builds a new list, so callers can change it without touching the map.
				return Map.Keys.ToList();
			}
		}

		#endregion

		#region Values

		public static List<ApplicationState> Values
		{
			get
			{
				return Map.Values.ToList();
			}
		}

		#endregion

		#endregion

		#region Code

		public string Code { get; private set; }

		#endregion

		#region Description

		public string Description { get; private set; }

		#endregion

		#region Constructors

		private ApplicationState(string code, string description)
		{
			if (code == null)
			{
				throw new Exception("Значение поля 'Code' не может быть NULL.");
			}

			if (description == null)
			{
				throw new Exception("Значение поля 'Description' не может быть NULL.");
			}

			// Codes are trimmed before the uniqueness check, so ' APP_X' and 'APP_X' collide.
			Code = code.Trim();
			Description = description.Trim();

			if (Map == null)
			{
				Map = new Dictionary<string, ApplicationState>();
			}

			if (Map.ContainsKey(Code))
			{
				throw new Exception("Значение поля 'Code' должно быть уникальным.");
			}

			Map.Add(Code, this);
		}

		#endregion
		#region Methods

		#region Static

		public static ApplicationState GetByCode(string code)
		{
			// Lookup is exact and case-sensitive and does not trim its input, so ' APP_STARTED'
			// returns null. Unknown codes return null, and a null code makes ContainsKey throw
			// ArgumentNullException.
			if (Map.ContainsKey(code))
				return Map[code];
			return null;
		}

		#endregion

		#region System.Object Overrides

		public override string ToString()
		{
			return Code;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ApplicationState);
		}

		#endregion

		#region Typed Equality

		public bool Equals(ApplicationState other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// With two arguments this resolves to static object.Equals, which compares the code
			// strings by value.
			return Equals(other.Code, Code);
		}

		#endregion

		public override int GetHashCode()
		{
			return Code.GetHashCode();
		}

		#region Operators
		public static bool operator ==(ApplicationState x, ApplicationState y)
		{
			// The casts to object keep the null test from recursing into this operator.
			if (((object)x) == null)
				return ((object)y) == null;

			return x.Equals(y);
		}

		public static bool operator !=(ApplicationState x, ApplicationState y)
		{
			return !(x == y);
		}
		#endregion

		#endregion
	}
}
