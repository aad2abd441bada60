/*
 * Gives this partial Web API controller a public parameterless constructor that sets no state.
 */
using ClosedXML.Excel;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Dapper;
using Newtonsoft.Json;
using BusinessLogic.Models;
using Microsoft.CSharp.RuntimeBinder;

namespace BusinessLogic.Controllers
{
	public partial class TallyConnController : ApiController
	{
		/// <summary>
		/// Takes no arguments, so Web API's default activator can create the controller.
		/// </summary>
		public TallyConnController()
		{
		}
	}
}
