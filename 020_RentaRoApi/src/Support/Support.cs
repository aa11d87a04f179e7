/*
 * Groups shared enums for row types, result modes, comparison operators, active or inactive state,
 * AND or OR search joins, column order and SASL mechanisms, each with explicit numeric values
 * starting at zero.
 */
namespace RentaRo.Api.Support
{
	public class Support
	{
		public enum eRowType
		{
			Standard = 0,
			Additional = 1,
			Removal = 2,
			Separator = 3
		}

		public enum ResultMode
		{
			GRID = 0,
			LIST = 1,
			MAP = 2,
			MENU = 3,
		}

		public enum eOperator
		{
			Like = 0,
			Equal = 1,
			GreaterOrEqual = 2,
			LessOrEqual = 3,
			Greater = 4,
			Less = 5,
			NotEqual = 6,
			EqualOnlyDate = 7
		}

		public enum eState
		{
			Active = 0,
			Inactive = 1
		}

		public enum eTypeSearch
		{
			And = 0,
			Or = 1,
		}

		public enum ColumnOrder
		{
			Asc = 0,
			Desc = 1
		}

		public enum SaslMechanism
		{
			Login = 0,
			CramMd5 = 1
		}
	}
}
