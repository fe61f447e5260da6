using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    /// <summary>
    /// This service is responsible for providing operations on <see cref="CountingArea"/>
    /// </summary>
    public class CountingAreaService
    {
        private ICountingAreaRepository repository;

        /// <summary>
        /// A null repository is accepted here and only throws on the first list or search call.
        /// </summary>
        public CountingAreaService(ICountingAreaRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Get a list of <see cref="CountingArea"/> by mask Id
        /// </summary>
        /// <param name="maskId">The unique mask Id</param>
        /// <returns>A list containing all countingareas from the mask</returns>
        public List<CountingArea> CountingAreaGetListByMaskId(string maskId)
        {
            // The repository's list is returned as is, with no filtering or copying in this layer.
            return repository.CountingAreasGetByMaskId(maskId);
        }

        /// <summary>
        /// Search countingareas of a mask for records that match searchFor
        /// </summary>
        /// <param name="maskId">The mask id</param>
        /// <param name="searchFor">The string to search for</param>
        /// <returns>A list of countingareas that mathes the search</returns>
        public List<CountingArea> CountingAreaSearch(string maskId, string searchFor)
        {
            return repository.CountingAreasSearch(maskId, searchFor);
        }

        /// <summary>
        /// Async version of <see cref="CountingAreaService.CountingAreaGetListByMaskId"/>
        /// </summary>
        /// <param name="maskId">The unique mask Id</param>
        /// <returns>A list containing all countingareas from the mask</returns>
        public async Task<List<CountingArea>> CountingAreaGetListByMaskIdAsync(string maskId)
        {
            // Task.Run moves the blocking repository call onto a thread-pool thread so the calling
            // thread is not held. The query itself stays synchronous, and its exceptions are
            // rethrown when the task is awaited.
            return await Task.Run(() => repository.CountingAreasGetByMaskId(maskId));
        }

        /// <summary>
        /// Async version of <see cref="CountingAreaService.CountingAreaSearch"/> 
        /// </summary>
        /// <param name="maskId">The mask id</param>
        /// <param name="searchFor">The string to search for</param>
        /// <returns>A list of countingareas that mathes the search</returns>
        public async Task<List<CountingArea>> CountingAreaSearchAsync(string maskId, string searchFor)
        {
            // Same pattern as the list call. maskId and searchFor are captured and read when the
            // task runs.
            return await Task.Run(() => repository.CountingAreasSearch(maskId, searchFor));
        }
    }
}
