using System;

namespace PIMControls
{
	/// <summary>
	/// Type of calendar view
	/// </summary>
	public enum ViewTypes{ 
		/// <summary>
		/// Calendar pages are in detail view
		/// </summary>
		DETAILED, 
		/// <summary>
		/// Values beyond DETAILED have no description here.
		/// </summary>
		OVERVIEW, 
		QUICK
	}
}
