using System.Data;

namespace Alvovio.Wizards.CommonPages
{
    /// <summary>
    /// Repository Instance provider
    /// </summary>
    public interface IRepositoryInstanceProvider
    {
        /// <summary>
        /// Supplies the identified repository's data so pages need not know its source.
        /// </summary>
        DataSet GetRepository(string repositoryIdentifier);
    }
}
