/*
 * Wraps a RestSharp client that, unless another authenticator is passed, authenticates with an
 * X-API-Key header. Requests go through one private pipeline for body-less calls and one for typed
 * calls, each with a sync flag. Both pipelines authenticate, switch the request to the Json.NET
 * serializer, log the request and the response through LogEvent, and convert transport failures
 * and non-success statuses into exceptions.
 */
using Newtonsoft.Json;
using RestSharp;
using AlraRel.iKSORIS.Common.OpenApi.Auth;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AlraRel.iKSORIS.Common.OpenApi
{
    /// <summary>
    /// Bazowy klient API
    /// </summary>
    public class BaseApiClient
    {
        /// <summary>
        /// Obługa logów ApiClient
        /// </summary>
        /// <param name="args"></param>
        public delegate void LogEventHandler(ApiLogArg args);

        /// <summary>
        /// Obsługuje logowanie z ApiClient
        /// </summary>
        public event LogEventHandler LogEvent;

        /// <summary>
        /// Loguje wiadomość w Iksorisie
        /// </summary>
        /// <param name="args"></param>
        public void Log(ApiLogArg args)
        {
            // With no subscriber, log messages are dropped.
            if (LogEvent != null)
            {
                LogEvent(args);
            }
        }

        /// <summary>
        /// Uwierzytelnij klienta przez klucz api
        /// </summary>
        protected ApiKeyAuth ApiKeyAuthonticator { get; set; }
        /// <summary>
        /// Used whenever a caller passes no authenticator; the constructor points it at the API key
        /// authenticator.
        /// </summary>
        protected RestSharp.Authenticators.IAuthenticator DefaultAuthenticator { get; set; }


        /// <summary>
        /// Stays null when the constructor gets an empty url, and then every Execute throws "Brak
        /// konfiguracji API IKSORIS".
        /// </summary>
        protected RestClient Client { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="url"></param>
        /// <param name="apiKey"></param>
        public BaseApiClient(string url, string apiKey)
        {
            ApiKeyAuthonticator = new ApiKeyAuth(apiKey);

            // Adds TLS 1.2 to the process-wide ServicePointManager protocols while keeping any
            // already enabled.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

            if (!string.IsNullOrEmpty(url))
            {
                Client = new RestClient(url);
            }

            DefaultAuthenticator = ApiKeyAuthonticator;
        }

        /// <summary>
        /// Wysłanie zapytania
        /// </summary>
        /// <param name="request"></param>
        public void Execute(RestRequest request, RestSharp.Authenticators.IAuthenticator authenticator = null)
        {
            // With sync true the pipeline never awaits, so the task is already complete, and
            // GetResult rethrows its exception directly rather than wrapped in AggregateException.
            this.ExecuteAsync(true, request, authenticator).GetAwaiter().GetResult();
        }

        private async Task ExecuteAsync(bool sync, RestRequest request, RestSharp.Authenticators.IAuthenticator authenticator = null, CancellationToken cancellationToken = new CancellationToken())
        {
            if (Client == null)
            {
                throw new Exception("Brak konfiguracji API IKSORIS");
            }

            // An explicit authenticator takes precedence; only one of the two adds its header.
            if (authenticator != null)
            {
                authenticator.Authenticate(Client, request);
            }
            else if (DefaultAuthenticator != null)
            {
                DefaultAuthenticator.Authenticate(Client, request);
            }

            // This must happen before the logging below, because RequestToString serializes
            // parameters with req.JsonSerializer.
            request.JsonSerializer = new JsonSerializer(); // hack - dodane by uzgodnić format daty

            Log(
                new ApiLogArg
                {
                    Level = LogLevel.DEBUG,
                    Message = "API REQUEST:",
                    Data = RequestToString(request)
                }
            );

            IRestResponse response = null;

            // In the sync branch the cancellation token is not used.
            if (sync)
            {
                response = Client.Execute(request);
            }
            else
            {
                response = await Client.ExecuteAsync(request, cancellationToken);
            }
            Log(
                new ApiLogArg
                {
                    Level = LogLevel.DEBUG,
                    Message = "API RESPONSE:",
                    Data = ResponseToString(response)
                }
            );
            // A failure to obtain the response is rethrown with RestSharp's exception as the inner
            // exception.
            if (response.ErrorException != null)
            {
                Log(
                new ApiLogArg
                {
                    Level = LogLevel.ERROR,
                    Message = "API ERROR:Error retrieving response.  Check inner details for more info.",
                    Data = "Error retrieving response.  Check inner details for more info."
                }
            );
                throw new Exception("Error retrieving response.  Check inner details for more info.", response.ErrorException);
            }

            if (!response.IsSuccessful)
            {
                Log(
                new ApiLogArg
                {
                    Level = LogLevel.DEBUG,
                    Message = "API ERROR:",
                    Data = ResponseToString(response)
                }
            );
                // Json.NET matches the "title" key to Title without regard to case. Empty or
                // non-JSON content, or a null result making error.Title throw, falls to the
                // generic catch.
                try
                {
                    ModelApiException error = JsonConvert.DeserializeObject<ModelApiException>(response.Content);
                    throw new ApiException(error.Title);
                }
                catch (ApiException)
                {
                    // Rethrowing here keeps the ApiException from being caught by the generic
                    // handler below.
                    throw;
                }
                catch (Exception ex2)
                {
                    Log(
                        new ApiLogArg
                        {
                            Level = LogLevel.ERROR,
                            Message = "Błąd rozkodowania ApiException :" + ex2.Message,
                        }
                    );

                    // This body-less pipeline throws a plain Exception whose message is the raw
                    // response body; the typed pipeline throws iKsorisException instead.
                    throw new Exception(response.Content);
                }
            }
        }

        /// <summary>
        /// The new() constraint is required by RestSharp's Execute&lt;T&gt;, which builds T from
        /// the response body.
        /// </summary>
        public T Execute<T>(RestRequest request, RestSharp.Authenticators.IAuthenticator authenticator = null) where T : new()
        {
            return this.ExecuteAsync<T>(true, request, authenticator).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Wysłanie zapytania
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request"></param>
        /// <param name="authenticator"></param>
        /// <returns></returns>
        public async Task<T> ExecuteAsync<T>(RestRequest request, RestSharp.Authenticators.IAuthenticator authenticator = null, CancellationToken cancellationToken = new CancellationToken()) where T : new()
        {
            // Public asynchronous entry point; it runs the same pipeline with sync false, so the
            // cancellation token reaches RestSharp.
            return await this.ExecuteAsync<T>(false, request, authenticator, cancellationToken);
        }


        /// <summary>
        /// The same steps as the body-less pipeline, but returning response.Data, the body
        /// deserialized into T.
        /// </summary>
        private async Task<T> ExecuteAsync<T>(bool sync, RestRequest request, RestSharp.Authenticators.IAuthenticator authenticator = null, CancellationToken cancellationToken = default) where T : new()
        {
            if (Client == null)
            {
                throw new Exception("Brak konfiguracji API IKSORIS");
            }

            if (authenticator != null)
            {
                authenticator.Authenticate(Client, request);
            }
            else if (DefaultAuthenticator != null)
            {
                DefaultAuthenticator.Authenticate(Client, request);
            }

            request.JsonSerializer = new JsonSerializer(); // hack - dodane by uzgodnić format daty

            Log(
                new ApiLogArg
                {
                    Level = LogLevel.DEBUG,
                    Message = "API REQUEST:",
                    Data = RequestToString(request)
                }
            );

            IRestResponse<T> response = null;
            // The test is the reverse of the body-less version: here false means await
            // ExecuteAsync.
            if (!sync)
            {
                response = await Client.ExecuteAsync<T>(request, cancellationToken);
            }
            else
            {
                response = Client.Execute<T>(request);
            }
            Log(
                new ApiLogArg
                {
                    Level = LogLevel.DEBUG,
                    Message = "API RESPONSE:",
                    Data = ResponseToString(response)
                }
            );

            if (response.ErrorException != null)
            {
                Log(
                new ApiLogArg
                {
                    Level = LogLevel.ERROR,
                    Message = "API ERROR:Error retrieving response.  Check inner details for more info.",
                    Data = "Error retrieving response.  Check inner details for more info."
                }
            );
                throw new Exception("Error retrieving response.  Check inner details for more info.", response.ErrorException);
            }

            if (!response.IsSuccessful)
            {
                Log(
                new ApiLogArg
                {
                    Level = LogLevel.DEBUG,
                    Message = "API ERROR:",
                    Data = ResponseToString(response)
                }
            );
                try
                {
                    ModelApiException error = JsonConvert.DeserializeObject<ModelApiException>(response.Content);
                    throw new ApiException(error.Title);
                }
                catch (ApiException)
                {
                    throw;
                }
                catch (Exception ex2)
                {
                    Log(
                        new ApiLogArg
                        {
                            Level = LogLevel.ERROR,
                            Message = "Błąd rozkodowania ApiException :" + ex2.Message,
                        }
                    );

                    // The decode error's message, the raw response body and the decode exception
                    // are all kept in the iKsorisException.
                    throw new Exceptions.iKsorisException(ex2.Message, response.Content, ex2);

                }
            }


            return response.Data;
        }

        /// <summary>
        /// The URL is logged as BaseUrl followed by the unexpanded resource. For example,
        /// "/parking/{parkingid}/ticket" is logged with its placeholder, and parkingid shows up
        /// among the parameters. Every header value is replaced by "***", so neither X-API-Key nor
        /// a Bearer token reaches the log.
        /// </summary>
        private string RequestToString(IRestRequest req)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("URL:");
            sb.Append(Client.BaseUrl);
            sb.AppendLine(req.Resource);
            sb.Append("Params:");
            var parameters = req.Parameters
                .Select(p => p.Type == ParameterType.HttpHeader ? new Parameter(p.Name, "***", p.Type) : p)
                .ToList();
            sb.AppendLine(req.JsonSerializer.Serialize(parameters));
            return sb.ToString();
        }

        /// <summary>
        /// The response body is logged in full, with nothing masked.
        /// </summary>
        private string ResponseToString(IRestResponse res)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("IsSuccessful:");
            sb.AppendLine(res.IsSuccessful.ToString());
            sb.Append("Content:");
            sb.AppendLine(res.Content);
            return sb.ToString();
        }
    }
}
