/*
 * Contract for showing the folder that holds a file, given its path.
 */
using UnityEngine;

namespace JaltaVan.Shared
{
	public interface IOpen
	{
		#region Member Functions
	
		void OpenFolderToDisplayFile(string filePath);
	
		#endregion
	}
}
