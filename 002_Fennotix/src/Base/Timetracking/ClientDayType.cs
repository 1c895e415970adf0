using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using AMOfficeShared.Enums;

namespace Fennotix.Base.Timetracking
{
	/// <summary>
	/// Represents a <see cref="ClientDayType"/> and provides all functions to work with such dayTypes.
	/// </summary>
	public class ClientDayType : BasicObjectExtended
	{
		/// <summary>
		/// Gets or sets the name of the DayType in the first language.
		/// </summary>
		public string NameDe { get; set; }

		/// <summary>
		/// Gets or sets the name of the DayType in language 2.
		/// </summary>
		public string NameEn { get; set; }

		/// <summary>
		/// Gets or sets the description of the DayType in language 1.
		/// </summary>
		public string DescriptionDe { get; set; }

		/// <summary>
		/// Gets or sets the description of the DayType in language 2.
		/// </summary>
		public string DescriptionEn { get; set; }
		public string LocalizedName
		{
			get
			{
				// Every session language other than German falls back to the English name.
				if (Iam.Session.Language == Language.deDE)
					return NameDe;
				else
					return NameEn;
			}
		}

		/// <summary>
		/// Gets the localized description of this DayType.
		/// </summary>
		public string LocalizedDescription
		{
			get
			{
				if (Iam.Session.Language == Language.deDE)
					return DescriptionDe;
				else
					return DescriptionEn;
			}
		}

		public string Shortcut
		{
			get
			{
				if (Iam.Session.Language == Language.deDE)
					return ShortcutDe;
				else
					return ShortcutEn;
			}
		}

		public string ShortcutDe { get; set; }
		public string ShortcutEn { get; set; }

		public int OrderBy { get; set; }

		#region Constructors

		/// <summary>
		/// Constructor for converting a <see cref="VallaVo.DayType">DayType</see> into a <see cref="ClientDayType"/>.
		/// </summary>
		public ClientDayType(VallaVo.DayType dayType)
		{
			// Guid.Parse throws on a malformed id; names and descriptions are taken unchanged and
			// may be null.
			Guid = Guid.Parse(dayType.Guid);
			NameDe = dayType.NameDe;
			NameEn = dayType.NameEn;
			DescriptionDe = dayType.DescriptionDe;
			DescriptionEn = dayType.DescriptionEn;
			OrderBy = dayType.OrderBy;
			// Shortcuts are never null, so the Shortcut == part comparison in LongDayTypeString
			// can't fail on a null value.
			ShortcutDe = dayType.ShortcutDe ?? string.Empty;
			ShortcutEn = dayType.ShortcutEn ?? string.Empty;
		}

		/// <summary>
		/// Basic constructor, which provides an empty object.
		/// </summary>
		public ClientDayType()
		{
			Guid = Guid.Empty;
			NameDe = string.Empty;
			NameEn = string.Empty;
			DescriptionDe = string.Empty;
			DescriptionEn = string.Empty;
			// -1 marks an ordering that has not been set.
			OrderBy = -1;
			ShortcutDe = string.Empty;
			ShortcutEn = string.Empty;
		}

		public static string LongDayTypeString(string input)
		{
			string part = input;

			// One trailing '*' is stripped before lookup, so "U*" matches the shortcut "U".
			if (part.EndsWith('*'))
				part = part[..^1];

			// Matches against shortcuts in the session language only, and returns null when
			// nothing matches.
			return Iam.Session.GetListOfDayType().FirstOrDefault(x => x.Shortcut == part)?.LocalizedName;
		}

		#endregion Constructors

		#region Methods

		public override void InsertInternal()
		{
			// Day types are read-only here: inserting and updating always throw.
			throw new NotSupportedException();
		}

		public override void UpdateInternal()
		{
			throw new NotSupportedException();
		}

		#endregion Methods
	}
}
