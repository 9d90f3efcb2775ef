/*
 * Contract for create, update, delete and get operations keyed by int id, plus fetching any type
 * from a URL.
 */
namespace JALREVIO.Client.Repository
{
    public interface IBaseRepository<T>
    {
        Task Create(T dataItem);
        Task Update(T dataItem);
        Task Delete(int id);
        Task<List<T>> GetAll();
        Task<T> GetById(int id);

        Task<otherT> GetGenericItem<otherT>(string url);
    }
}
