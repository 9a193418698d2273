/*
 * Provides an abstract base for IUpstreamAttendanceService in which only bio-data pushes do real
 * work, by writing the image bytes to disk under the content root. The query methods return tasks
 * holding null, and the other push methods return true, until a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelraTro.Model;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream
{
    public abstract class BaseAttendanceService : IUpstreamAttendanceService
    {
        private readonly ILogger _logger;

        private readonly IWebHostEnvironment _env;

        public BaseAttendanceService(IWebHostEnvironment env, ILogger<BaseAttendanceService> logger)
        {
            _env = env;
            _logger = logger;
        }

        public virtual Task<PagedList<Personnel>> GetAllUsersAsync(string deviceSn, int page, AuthInfo auth)
        {
            // The null result tells callers that the base class supplies no personnel, so they
            // must handle a null page.
            return Task.FromResult<PagedList<Personnel>>(null);
        }

        public virtual Task<EmployeeChanges> GetUsersAsync(string deviceSn, DateTime lastModifyTime, AuthInfo auth)
        {
            return Task.FromResult<EmployeeChanges>(null);
        }

        public virtual Task<UpstreamResult> PushAsync(AttendanceItem item, AuthInfo auth)
        {
            return Task.FromResult<UpstreamResult>(null);
        }

        public virtual Task<bool> BindDeviceAsync(BindDeviceRequest request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        public virtual async Task<bool> PushBioDataAsync(PushBioDataRequest request, AuthInfo auth)
        {
            // The file name is chosen in this order: Pin when it is positive, then the trimmed
            // IDCard when HasVal reports a value, then CardId when it is positive, and otherwise
            // an empty string. For example, with Pin 0 and IDCard " 123 " the name is "123".
            var filename = request.Pin > 0 ? request.Pin.ToString() : request.IDCard.HasVal() ? request.IDCard.Trim() : (request.CardId > 0 ? request.CardId.ToString() : string.Empty);
            if (filename.HasVal())
            {
                // The target directory is
                // ContentRootPath/images/employees/bio_data/{OrgId}/{Type}, normalised by
                // GetFullPath so it can be compared exactly with the file's directory.
                var directory = System.IO.Path.GetFullPath(System.IO.Path.Combine(_env.ContentRootPath, "images", "employees", "bio_data", request.OrgId.ToString(), request.Type.ToString()));
                var file = new System.IO.FileInfo(System.IO.Path.Combine(directory, $@"{filename}.jpg"));
                // A name containing separators or ".." resolves outside the target directory, so
                // the method returns false without writing. For example, an IDCard of "a/b" gives
                // a DirectoryName ending in "a".
                if (!string.Equals(file.DirectoryName, directory, StringComparison.Ordinal)) return false;
                _logger.LogError($@"BioPath:{file.FullName}");
                if (!file.Directory.Exists) file.Directory.Create();
                // WriteAllBytesAsync creates the file or overwrites an existing one with the same
                // name.
                await System.IO.File.WriteAllBytesAsync(file.FullName, request.Data);
                return true;
            }

            // When no identifier is present, nothing is written but the result is still true.
            return true;
        }

        public virtual Task<bool> PushCorpAsync(IEnumerable<PushCorpRequest> request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        public virtual Task<bool> PushProjectAsync(IEnumerable<PushProjectRequest> request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        public virtual Task<bool> PushPersonnelAsync(IEnumerable<PushPersonnelRequest> request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        public virtual Task<bool> PushSalaryAsync(IEnumerable<PushSalaryRequest> request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
