/*
 * Talks to the iKSORIS v1 web API for parking tickets, PIU client cards and CBDK lock checks. A
 * single shared instance is built from the configured web-service address, with the current
 * station's identifier as API key. Each call builds a RestRequest from URL segments, query
 * parameters or a JSON body and sends it through BaseApiClient with StationAuth. StationAuth
 * obtains its JWT through this same client.
 */
using RestSharp;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Common.OpenApi.Iksoris.Auth;
using AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models;
using AlraRel.iKSORIS.Common.PIU.KartyKlienta;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris
{
    public class ApiClient : BaseApiClient
    {
        static ApiClient _Instance = null;

        /// <summary>
        /// The instance is created on first access, so Config and Stanowisko.Aktualne must be ready
        /// by then. Log events are forwarded to iKsorisLogManager as "Message,Data".
        /// </summary>
        public static ApiClient Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ApiClient(Config.WebserviceAddress + "/api/iksoris/v1", Stanowisko.Aktualne.Identyfikator);
                    _Instance.LogEvent += _Instance_LogEvent;
                }

                return _Instance;
            }
        }

        private static void _Instance_LogEvent(ApiLogArg args)
        {
            iKsorisLogManager.WriteLog(args.Message + "," + args.Data + "");
        }

        /// <summary>
        /// One StationAuth per client, so the token it fetched is reused across calls until it
        /// expires.
        /// </summary>
        StationAuth StationAuth { get; set; }

        /// <summary>
        /// A client built directly through this constructor gets StationAuth but no log subscriber.
        /// </summary>
        public ApiClient(string url, string apiKey) : base(url, apiKey)
        {
            StationAuth = new StationAuth(this);
        }
        /// <summary>
        /// For example, idParking 5, identifier "ABC" and ParkingIdentificatorType.NUMER produce
        /// GET /parking/5/ticket?identifier=ABC&amp;identifiertype=number.
        /// </summary>
        public ModelParkingTicket ParkingTicketInfo(int idParking, string identyfikator, string typidenty)
        {
            var request = new RestRequest("/parking/{parkingid}/ticket", Method.GET);
            request.AddParameter("parkingid", idParking, ParameterType.UrlSegment);
            request.AddParameter("identifier", identyfikator, ParameterType.QueryString);
            request.AddParameter("identifiertype", typidenty, ParameterType.QueryString);


            return this.Execute<ModelParkingTicket>(request, StationAuth);

        }

        public async Task<ModelParkingTicket> ParkingTicketInfoAsync(int idParking, string identyfikator, string typidenty, CancellationToken cancellationToken = new CancellationToken())
        {
            var request = new RestRequest("/parking/{parkingid}/ticket", Method.GET);
            request.AddParameter("parkingid", idParking, ParameterType.UrlSegment);
            request.AddParameter("identifier", identyfikator, ParameterType.QueryString);
            request.AddParameter("identifiertype", typidenty, ParameterType.QueryString);
            return await this.ExecuteAsync<ModelParkingTicket>(request, StationAuth, cancellationToken);

        }

        /// <summary>
        /// Same query parameters as the ticket lookup, with actionid as a second URL segment; the
        /// POST carries no body.
        /// </summary>
        public async Task<ModelParkingTicket> ParkingActionAsync(int idParking, int idAction, string identyfikator, string typidenty, CancellationToken cancellationToken = new CancellationToken())
        {
            var request = new RestRequest("/parking/{parkingid}/ticket/{actionid}", Method.POST);
            request.AddParameter("parkingid", idParking, ParameterType.UrlSegment);
            request.AddParameter("actionid", idAction, ParameterType.UrlSegment);
            request.AddParameter("identifier", identyfikator, ParameterType.QueryString);
            request.AddParameter("identifiertype", typidenty, ParameterType.QueryString);
            return await this.ExecuteAsync<ModelParkingTicket>(request, StationAuth, cancellationToken);
        }

        /// <summary>
        /// Any exception, ApiException or other, becomes an iKsorisException that carries only the
        /// message.
        /// </summary>
        public ModelPiuCardGetResponse PiuCardGet(int piuServiceId, string number)
        {
            try
            {
                var request = new RestRequest("/piucard/{piuserviceid}/cards/{number}", Method.GET);
                request.AddParameter("piuserviceid", piuServiceId, ParameterType.UrlSegment);
                request.AddParameter("number", number, ParameterType.UrlSegment);
                return this.Execute<ModelPiuCardGetResponse>(request, StationAuth);
            }
            catch (ApiException ex)
            {
                throw new iKsorisException(ex.Message);
            }
            catch (Exception ex)
            {
                throw new iKsorisException(ex.Message);
            }
        }

        /// <summary>
        /// Unlike the synchronous version, exceptions pass through unchanged.
        /// </summary>
        public async Task<ModelPiuCardGetResponse> PiuCardGetAsync(int piuServiceId, string number, CancellationToken cancellationToken = new CancellationToken())
        {
            var request = new RestRequest("/piucard/{piuserviceid}/cards/{number}", Method.GET);
            request.AddParameter("piuserviceid", piuServiceId, ParameterType.UrlSegment);
            request.AddParameter("number", number, ParameterType.UrlSegment);
            return await this.ExecuteAsync<ModelPiuCardGetResponse>(request, StationAuth, cancellationToken);
        }

        /// <summary>
        /// Uses the /codes/ path; only ApiException is converted, and transport or decode errors
        /// propagate as thrown.
        /// </summary>
        public ModelPiuCardGetResponse PiuCardGetByCode(int piuServiceId, string code)
        {
            try
            {
                var request = new RestRequest("/piucard/{piuserviceid}/codes/{number}", Method.GET);
                request.AddParameter("piuserviceid", piuServiceId, ParameterType.UrlSegment);
                request.AddParameter("number", code, ParameterType.UrlSegment);
                return this.Execute<ModelPiuCardGetResponse>(request, StationAuth);

            }
            catch (ApiException ex)
            {
                throw new iKsorisException(ex.Message);
            }
        }

        public async Task<ModelPiuCardGetResponse> PiuCardGetByCodeAsync(int piuServiceId, string code, CancellationToken cancellationToken = new CancellationToken())
        {
            var request = new RestRequest("/piucard/{piuserviceid}/codes/{number}", Method.GET);
            request.AddParameter("piuserviceid", piuServiceId, ParameterType.UrlSegment);
            request.AddParameter("number", code, ParameterType.UrlSegment);
            return await this.ExecuteAsync<ModelPiuCardGetResponse>(request, StationAuth, cancellationToken);

        }

        /// <summary>
        /// The body is {"pin": pin}; the result shows only in whether Execute throws.
        /// </summary>
        public void PiuCardPinVerify(int piuServiceId, string number, string pin)
        {
            var request = new RestRequest("/piucard/{piuserviceid}/cards/{number}/pin", Method.POST);
            request.AddParameter("piuserviceid", piuServiceId, ParameterType.UrlSegment);
            request.AddParameter("number", number, ParameterType.UrlSegment);
            request.AddJsonBody(new
            {
                pin
            });
            this.Execute(request, StationAuth);
        }

        /// <summary>
        /// Zwraca stan blokady
        /// </summary>
        /// <param name="date"></param>
        /// <param name="pesel"></param>
        public bool CheckCBDKLock(DateTime date, string pesel)
        {
            // The date and the PESEL go in the JSON body as date and criteria; the result is
            // hasLock from ModelCBDK.
            var request = new RestRequest("/cbdk/export/lockCheck", Method.POST);
            request.AddJsonBody(new
            {
                date = date,
                criteria = pesel
            });
            return this.Execute<ModelCBDK>(request, StationAuth).hasLock;
        }

        /// <summary>
        /// Zwraca stan blokady
        /// </summary>
        /// <param name="date"></param>
        /// <param name="imie"></param>
        /// <param name="nazwisko"></param>
        public bool CheckCBDKLock(DateTime date, string imie, string nazwisko)
        {
            // criteria joins the names with an underscore: X and Y become "X_Y".
            var request = new RestRequest("/cbdk/export/lockCheck", Method.POST);
            request.AddJsonBody(new
            {
                date = date,
                criteria = imie + "_" + nazwisko
            });
            return this.Execute<ModelCBDK>(request, StationAuth).hasLock;
        }

    }

    /// <summary>
    /// Określa rodzaj identyfikatora śłużący do ureślenia stanu bramki
    /// </summary>
    public class ParkingIdentificatorType
    {
        /// <summary>
        /// Numer naszego biletu
        /// </summary>
        public static string NUMER { get { return "number"; } }

        /// <summary>
        /// kod kreskowy wydruku centrala
        /// </summary>
        public static string KODKRESKOWY { get { return "barcode"; } }
    }
}
