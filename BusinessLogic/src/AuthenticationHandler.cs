using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BusinessLogic
{
 public class CredentialChecker
 {
	public  UserInfo CheckCredential(HttpRequestMessage request,string username, string password)
	{
		 using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(request)))
		 {
				 return db.Query<UserInfo>("Select * from UserInfoes where Name = @username and Password = @password", new { username, password }).FirstOrDefault();
		 }
	}
 }
public class AuthenticationHandler : DelegatingHandler
{
	protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
	{
		try
		{
		 if (request.Headers.Contains("Authorization"))
		 {
				// Verify the Base64 encoded string is a userid:password combo
				var header = request.Headers.GetValues("Authorization").FirstOrDefault();
				var credentials = Convert.FromBase64String(header);

				var validCredentials = Encoding.UTF8.GetString(credentials);

				var returnSplittedValues = validCredentials.Split(':');
				//  then pass to your code that can validate the credentials
				var ValidatedUser = new CredentialChecker().CheckCredential(request, returnSplittedValues[0],returnSplittedValues[1]);
				if (ValidatedUser != null)
				{
					// authenticate the incoming request and construct a user principal object                           
					string[] roles = { "Admin" };
					var user = new GenericPrincipal(new GenericIdentity(ValidatedUser.Name), roles);
					// Casting the thread with the user credentials.  This will then be available to the
					// ApiController object and differentiate an authenticated user with its roles.
					Thread.CurrentPrincipal = user;
				}
				else
				{
					var response = new HttpResponseMessage(HttpStatusCode.Unauthorized);
					var tsc = new TaskCompletionSource<HttpResponseMessage>();
					tsc.SetResult(response);
					return tsc.Task;
				}
		}
		else
		{
			return Task<HttpResponseMessage>.Factory.StartNew(() => new HttpResponseMessage(HttpStatusCode.Unauthorized));
		}
		return base.SendAsync(request, cancellationToken);
		}
		catch
		{
			var response = new HttpResponseMessage(HttpStatusCode.Forbidden);
			var tsc = new TaskCompletionSource<HttpResponseMessage>();
			tsc.SetResult(response);
			return tsc.Task;
		}
	}

}
}
