/*
 * Contract for a real-name provider. It binds devices, reads the users of a device, and pushes
 * attendance, personnel, bio data, projects and salaries, each push answering a bool. Execution
 * results have their own members: a query that returns a PushExecuteResult, whose status may still
 * be Pendding; an async query on the same request; and a write of a result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using VelraTro.Model;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;

namespace VelraTro.Security
{
    public interface IUpstreamRealNameService
    {
        TimeSpan Delay { get; }

        Task<bool> BindDeviceAsync(BindDeviceRequest request, AuthInfo auth);

        Task<PagedList<Personnel>> GetAllUsersAsync(string deviceSn, int page, AuthInfo auth);

        Task<EmployeeChanges> GetUsersAsync(string deviceSn, DateTime lastModifyTime, AuthInfo auth);

        Task<bool> PushAttendAsync(AttendanceItem item, AuthInfo auth);

        Task<bool> PushPersonnelAsync(IEnumerable<PushPersonnelRequest> request, AuthInfo auth);

        Task<bool> PushBioDataAsync(PushBioDataRequest request, AuthInfo auth);

        Task<bool> PushProjectAsync(IEnumerable<PushProjectRequest> request, AuthInfo auth);

        Task<bool> PushSalaryAsync(IEnumerable<PushSalaryRequest> request, AuthInfo auth);

        Task<PushExecuteResult> QueryExecuteResultAsync(QueryExecuteResultRequest request);

        Task AsyncQueryExecuteResult(QueryExecuteResultRequest request);

        Task WriteExecuteResultAsync(PushExecuteResult item);
    }
}
