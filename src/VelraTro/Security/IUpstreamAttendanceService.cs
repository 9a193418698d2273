/*
 * Contract for an attendance provider. It lists users of a device serial number, either page by
 * page or since a last modify time, and it pushes attendance, bio data, corporations, projects,
 * personnel and salaries. It also binds devices. The attendance push answers with a full
 * UpstreamResult, while every other push answers a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using VelraTro.Model;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;

namespace VelraTro.Security
{
    public interface IUpstreamAttendanceService
    {
        Task<PagedList<Personnel>> GetAllUsersAsync(string deviceSn, int page, AuthInfo auth);

        Task<EmployeeChanges> GetUsersAsync(string deviceSn, DateTime lastModifyTime, AuthInfo auth);

        Task<UpstreamResult> PushAsync(AttendanceItem item, AuthInfo auth);

        Task<bool> BindDeviceAsync(BindDeviceRequest request, AuthInfo auth);

        Task<bool> PushBioDataAsync(PushBioDataRequest request, AuthInfo auth);

        Task<bool> PushCorpAsync(IEnumerable<PushCorpRequest> request, AuthInfo auth);

        Task<bool> PushProjectAsync(IEnumerable<PushProjectRequest> request, AuthInfo auth);

        Task<bool> PushPersonnelAsync(IEnumerable<PushPersonnelRequest> request, AuthInfo auth);

        Task<bool> PushSalaryAsync(IEnumerable<PushSalaryRequest> request, AuthInfo auth);
    }
}
