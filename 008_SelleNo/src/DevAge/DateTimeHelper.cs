using System;

namespace DevAge
{
	/// <summary>
	/// Summary description for DateTimeHelper.
	/// </summary>
	public class DateTimeHelper
	{
		#region Static methods
		/// <summary>
		/// Return the number of different years
		/// </summary>
		/// <param name="dateA"></param>
		/// <param name="dateB"></param>
		/// <returns></returns>
		public static int YearsDifference(DateTime dateA, DateTime dateB)
		{
			// Integer division truncates toward zero: 23 months gives 1 year, -23 gives -1.
			return MonthsDifference(dateA, dateB) / 12;
		}

		/// <summary>
		/// Return the number of different months
		/// </summary>
		/// <param name="dateA"></param>
		/// <param name="dateB"></param>
		/// <returns></returns>
		public static int MonthsDifference(DateTime dateA, DateTime dateB)
		{
			// The result is negative when dateA is earlier, because the later branch swaps the
			// arguments and negates.
			if (dateA == dateB)
				return 0;

			else if (dateA > dateB)
			{
				// Calcolo intero che riporta la differenza fra i due anni
				int yearDiff = dateA.Year - dateB.Year;

				//Moltiplico gli anni per il numero di mesi e calcolo la nuova differenza fra i mesi
				// per calcolare il numero di mesi TOTALI
				int MonthsDiff = yearDiff * 12 + (dateA.Month - dateB.Month);

				if (MonthsDiff == 0)
					return MonthsDiff;

				// Aggiungo alla data minore il numero di mesi che sono stati trovati
				// per controllare se la data dateb è effettivamente uguale a DateA
				DateTime DateBB = dateB.AddMonths(MonthsDiff);

				// Only completed months count: from 28 Feb to 27 Mar is 0, to 28 Mar is 1. The
				// time of day also counts.
				bool is_Final = ((dateA - DateBB).Ticks >= 0);

				if (is_Final)
					return MonthsDiff;

				else
					return MonthsDiff - 1;
			}

			else
				return -MonthsDifference(dateB, dateA);
		}
		#endregion
	}
}
