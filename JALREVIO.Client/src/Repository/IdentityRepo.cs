/*
 * Calls the server's identity endpoints under api/Identities: users, departments, the tenant
 * description and password change. Every method builds its route, calls the injected HTTP service
 * and checks the wrapper's Success flag. On failure it throws an ApplicationException whose
 * message is the response body. Otherwise it returns the deserialized Response, or nothing for the
 * methods without a result. The methods share no state besides the service, so they can be called
 * in any order.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Others;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALREVIO.Client.Repository
{
    public class IdentityRepo : IIdentityRepo
    {
        private const string _url = "api/Identities";

        /// <summary>
        /// This field is protected, so a derived class can reuse the same HTTP service.
        /// </summary>
        protected IHttpService _httpService;

        public IdentityRepo(IHttpService httpService)
        {
            _httpService = httpService;
        }

        #region Applicationuser CRUD
        public async Task<List<ApplicationUserDTO>> GetAllUsers()
        {
            var response = await _httpService.Get<List<ApplicationUserDTO>>($"{_url}/Users");

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());

            return response.Response;
        }

        /// <summary>
        /// The id is placed directly as a path segment, for example api/Identities/Users/{userId}.
        /// </summary>
        public async Task<ApplicationUserDTO> GetUserById(string userId)
        {
            var response = await _httpService.Get<ApplicationUserDTO>($"{_url}/Users/{userId}");

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());

            return response.Response;
        }

        public async Task<string> GetMyLastEmailError()
        {
            var response = await _httpService.Get<string>($"{_url}/MyLastEmailError");

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());

            return response.Response;
        }

        /// <summary>
        /// The user is posted to the collection route, and the string that the server returns is
        /// passed through as the result.
        /// </summary>
        public async Task<string> CreateUser(ApplicationUserDTO user)
        {
            var response = await _httpService.Post<ApplicationUserDTO, string>($"{_url}/Users", user);

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());

            return response.Response;
        }

        /// <summary>
        /// Unlike EditDepartment, the route has no id, so the body alone identifies which user to
        /// change.
        /// </summary>
        public async Task EditUser(ApplicationUserDTO user)
        {
            var response = await _httpService.Put($"{_url}/Users", user);

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());
        }

        public async Task DeleteUser(string userId)
        {
            var response = await _httpService.Delete($"{_url}/Users/{userId}");

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());
        }

        /// <summary>
        /// The POST is sent with a null body, because the user id in the route is the only input.
        /// The server's string reply is returned.
        /// </summary>
        public async Task<string> ResetPassword(string userId)
        {
            var response = await _httpService.Post<string, string>($"{_url}/Users/{userId}/Reset", null);

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());

            return response.Response;
        }
        #endregion

        #region Department

        public async Task<List<Department>> GetAllDepartments()
        {
            // The explicit type shows the wrapper that Get returns, which carries Success,
            // Response and the body reader used for errors.
            HttpResponseWrapper<List<Department>> response = await _httpService.Get<List<Department>>($"{_url}/Departments");

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());

            return response.Response;
        }

        public async Task<Department> GetDepartmentById(int id)
        {
            var response = await _httpService.Get<Department>($"{_url}/Departments/{id}");

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());

            return response.Response;
        }

        public async Task CreateDepartment(Department dept)
        {
            var response = await _httpService.Post($"{_url}/Departments", dept);

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());
        }

        /// <summary>
        /// The department's own Id is written into the route and also sent in the body, so both
        /// must refer to the same record.
        /// </summary>
        public async Task EditDepartment(Department dept)
        {
            var response = await _httpService.Put($"{_url}/Departments/{dept.Id}", dept);

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());
        }

        public async Task DeleteDepartment(int id)
        {
            var response = await _httpService.Delete($"{_url}/Departments/{id}");

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());
        }
        #endregion

        #region Company
        /// <summary>
        /// This is the only call in this class that goes through GetAnon instead of Get.
        /// </summary>
        public async Task<string> GetTenantDescription()
        {
            var response = await _httpService.GetAnon<string>($"{_url}/Tenant");

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());

            return response.Response;
        }        
        #endregion

        /// <summary>
        /// The route takes no id, so everything the server needs comes from the DTO.
        /// </summary>
        public async Task ChangePassword(ChangePasswordDTO changePasswordDTO)
        {
            var response = await _httpService.Post($"{_url}/ChangePassword", changePasswordDTO);

            if (!response.Success)
                throw new ApplicationException(await response.GetBody());
        }

    }
}
