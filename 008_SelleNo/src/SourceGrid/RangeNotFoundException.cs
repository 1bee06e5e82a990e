using System;

namespace SourceGrid
{
	/// <summary>
	/// Range exception
	/// </summary>
	public class RangeNotFoundException:Exception
	{
        /// <summary>
        /// Carries no message or inner exception, so only the type tells callers what failed.
        /// </summary>
        public RangeNotFoundException()
        {

        }
	}
}
