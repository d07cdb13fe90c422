/*
 * Resolves transmission settings for a schema ID and application ID by taking the first non-null
 * value from four places in order: an application entry inside the matching schema policy, that
 * schema policy, the root schema configuration, and a built-in constant. One lazily created
 * instance is shared. Most getters go through GetConfigurations, which rejects a null or empty
 * application ID and reloads the root configuration into a shared field before the lookups run.
 * Some getters add rules beyond that fallback order. Fixed schema and app lists turn on retries
 * and on-demand routing when nothing is configured. Listed schema IDs force the large-payload
 * upload type. Header lists are merged from every level rather than taken from one.
 */
using Torritix.Astra.Sdk.Transmitter.Common.DTO;
using Torritix.Astra.Sdk.Transmitter.Common.DTO.Transmission;
using Torritix.Astra.Sdk.Transmitter.Common.Logging;
using Torritix.Astra.Sdk.Transmitter.Common.RetryLogic;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper
{
    public class TransmissionConfigurationFactory
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs the private constructor once,
        /// even when several threads read Instance at the same time.
        /// </summary>
        private static readonly Lazy<TransmissionConfigurationFactory> _instance = new Lazy<TransmissionConfigurationFactory>(() => new TransmissionConfigurationFactory());

        #region Default Values
        /// <summary>
        /// Fallback constants used when no configuration level supplies a value; each getter below
        /// pairs with its own subset of them.
        /// </summary>
        private const int DefaultSerializationType = 2;
        private const int DefaultMaxConnectionsPerServer = 10;
        private const int DefaultRetryDurationInMinutes = 0;
        /// <summary>
        /// Bounds in minutes for the randomized retry delay, used together with
        /// DefaultMaxRetryAttempts whenever the configured bounds are missing or fail the checks in
        /// GetRandomizedRetryDurationInMinutes.
        /// </summary>
        private const int DefMinRetryDurInMin = 20;
        private const int DefMaxRetryDurInMin = 120;
        private const int DefaultMaxRetryAttempts = 12;
        private const int DefaultUploadTypeID = 1;
        private const int UploadTypeIdForLargePayload = 2;
        /// <summary>
        /// Compression is stored as an integer flag: only LPCompressEnabledValue (1) counts as
        /// enabled, so this default of 2 means disabled.
        /// </summary>
        private const int DefaultLPCompressDisabled = 2;
        private const int LPCompressEnabledValue = 1;
        private const int DefaultMaxEventSizeInBytes = 980000;
        private const int DefaultBlobMaxFileSizeInBytes = 10000000;
        private const int DefaultMaxFileCountPerBatch = 6;
        private const string DefaultBlobSupportedFileTypes = "JSON,ZIP,GZ";
        private const int MaxTokenExpDurInMin = 15;
        private const int DefaultUploadLimit = 50; // 50 Datasets per day per device
        private const int DefaultFailedUploadLimit = 200;
        private const int DefaultDisableDurationInMinutes = 15;
        private const bool DefaultEnableDisableDuration = true;
        private const int DefaultHttpRetryCount = 0;
        private const int DefaultHttpRetryExpValue = 1;
        private const bool DefaultHttpRetryEnabled = false;
        private const int DefHttpHandConnectTimeoutInSec = 5;
        private const int DefPooledConnectionLifetimeInMin = 1;
        private const int DefPooledConnectionIdleTimeoutInSec = 30;
        private const bool DefaultDisableReqLimitValidation = false;
        private const bool DefaultDisTelemTxActionIgnore = true;
        /// <summary>
        /// Shared state that GetConfigurations and GetMaxTokenExpDurInMin overwrite on every call;
        /// GetHTTPTcpConnectionpolicy only reads it, so it sees whatever the most recent such call
        /// loaded.
        /// </summary>
        private TransmissionConfigurationRoot _rootConfiguration;
        
        /// <summary>
        /// Schema IDs that get UploadTypeIdForLargePayload from GetUploadTypeID when neither the
        /// application nor the schema policy sets an upload type.
        /// </summary>
        private static readonly int[] LargePayloadEnabledSchemaIds = [1012, 1013];
        /// <summary>
        /// Appended by GetAppMetadataHeaders for any schema ID in DefaultSASchemaIDs, whatever the
        /// configuration says.
        /// </summary>
        private readonly string[] DefaultSAIntakeHeaders = ["DeviceIdType", "UploadType", "CoverageType", "ClientVersion", "SubClientType", "DeviceId", "FileName", "SAAppId"];
        private readonly int[] DefaultSASchemaIDs = [1013, 1014, 1012, 1010, 4000, 4001];
        /// <summary>
        /// A single comma-separated string rather than an array, because GetSAAppIds splits
        /// whichever string wins the fallback chain.
        /// </summary>
        private readonly string DefaultSAAppIDs = "0f75f091-c0a2-4880-b76f-b227dce5bc60,843239f6-a4a7-467b-a1c4-76ec6076cc0f,b2e5e19d-9a76-4dd3-b191-38ddb4bfcf3e";
        private const bool DefaultOndemandRouteEnabled = false;
        /// <summary>
        /// This list and the next are fixed and never read from configuration;
        /// SAOndemandUploadRequested lowers the incoming ID and compares it exactly, so entries
        /// must be stored in lowercase.
        /// </summary>
        private readonly int[] DefaultOndemandRouteSchemaIDs = [1013];
        private readonly string[] DefaultOndemandRouteAppIDs = ["5f540a60-11bb-4db9-9246-14bb346f1ad2", "0f75f091-c0a2-4880-b76f-b227dce5bc60", "843239f6-a4a7-467b-a1c4-76ec6076cc0f", "b2e5e19d-9a76-4dd3-b191-38ddb4bfcf3e"];
        #endregion Default Values

        private TransmissionConfigurationFactory()
        {
        }

        /// <summary>
        /// Only access point, since the constructor is private.
        /// </summary>
        public static TransmissionConfigurationFactory Instance => _instance.Value;

        /// <summary>
        /// Retrieves the serialization type for a given schema ID and application ID.
        /// </summary>
        /// <param name="schemaId">The schema ID.</param>
        /// <param name="applicationId">The application ID.</param>
        /// <returns>The serialization type.</returns>
        public int GetSerializationType(int schemaId, string applicationId)
        {
            // Throws ArgumentException for a null or empty applicationId and refreshes
            // _rootConfiguration before the fallback chain below reads it.
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            return application?.SerializationType
                ?? schemaPolicy?.SerializationType
                ?? _rootConfiguration?.SchemaConfiguration?.SerializationType
                ?? DefaultSerializationType;
        }

        /// <summary>
        /// Retrieves the HTTP TCP connection policy.
        /// </summary>
        /// <returns>The HTTP TCP connection policy.</returns>
        public HttpTCPConnectionPolicy GetHTTPTcpConnectionpolicy()
        {
            // No per-schema lookup and no reload here, so if no other getter has run yet the field
            // is null and all four defaults apply.
            var httpTCPConnectionPolicy = _rootConfiguration?.SchemaConfiguration?.HTTPTCPConnectionPolicy;

            // Each property falls back on its own, so a partly filled configured policy is
            // completed field by field into a new object.
            return new HttpTCPConnectionPolicy
            {
                HttpHandConnectTimeoutInSec = httpTCPConnectionPolicy?.HttpHandConnectTimeoutInSec ?? DefHttpHandConnectTimeoutInSec,
                MaxConnectionsPerServerKey = httpTCPConnectionPolicy?.MaxConnectionsPerServerKey ?? DefaultMaxConnectionsPerServer,
                PooledConnectionIdleTimeoutInSec = httpTCPConnectionPolicy?.PooledConnectionIdleTimeoutInSec ?? DefPooledConnectionIdleTimeoutInSec,
                PooledConnectionLifetimeInMin = httpTCPConnectionPolicy?.PooledConnectionLifetimeInMin ?? DefPooledConnectionLifetimeInMin,
            };
        }

        /// <summary>
        /// Determines whether request limit validation should be disabled for a given schema ID and application ID.
        /// </summary>
        /// <param name="schemaId">The schema ID.</param>
        /// <param name="applicationId">The application ID.</param>
        /// <returns>True if request limit validation should be disabled, otherwise false.</returns>
        public bool DisableRequestLimitValidation(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            return application?.DisableRequestLimitValidation
                ?? schemaPolicy?.DisableRequestLimitValidation
                ?? _rootConfiguration?.SchemaConfiguration?.DisableRequestLimitValidation
                ?? DefaultDisableReqLimitValidation;
        }

        public TransmissionActionResult GetTxActionForDisTelemetry(int schemaId, string applicationId)
        {
            // The lookup result is discarded; the call only enforces the applicationId check and
            // reloads the root configuration, and the method returns FailureIgnore in every case.
            GetConfigurations(schemaId, applicationId);

            return TransmissionActionResult.FailureIgnore;
        }

        public UploadCountDailyLimit GetUploadCountDailyLimit(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // The whole limit object is taken from the first level that has one, not merged field
            // by field; missing fields are then filled in below.
            var uploadCntLimit =
                application?.UploadCountDailyLimit
                ?? schemaPolicy?.UploadCountDailyLimit
                ?? _rootConfiguration?.SchemaConfiguration?.UploadCountDailyLimit
                ?? new UploadCountDailyLimit()
                {
                    UploadCount = DefaultUploadLimit,
                    QuotaTransmissionActionKey = 1
                };

            // A configured limit without a failed-upload count or action key gets 200 and 1; the
            // default object built above gets both here too.
            uploadCntLimit.FailedUploadCount ??= DefaultFailedUploadLimit;
            uploadCntLimit.QuotaTransmissionActionKey ??= 1;

            return uploadCntLimit;
        }

        public UploadCountDailyLimit GetFailedUploadCountDailyLimit(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // Reads the same UploadCountDailyLimit property as GetUploadCountDailyLimit, but its
            // default object sets the failed-upload fields and leaves UploadCount unset.
            var uploadCntLimit =
                application?.UploadCountDailyLimit
                ?? schemaPolicy?.UploadCountDailyLimit
                ?? _rootConfiguration?.SchemaConfiguration?.UploadCountDailyLimit
                ?? new UploadCountDailyLimit()
                {
                    FailedUploadCount = DefaultFailedUploadLimit,
                    FailedQuotaTxActionKey = 1
                };

            uploadCntLimit.FailedUploadCount ??= DefaultFailedUploadLimit;
            uploadCntLimit.FailedQuotaTxActionKey ??= 1;

            return uploadCntLimit;
        }

        public DisableDurationErrorCodeConfig GetDisableDurationErrorCodes(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // Object-level fallback as in the upload limits; a configured object missing
            // ShouldDisable or the duration gets true and 15 minutes below.
            var disableDurationCodes =
                application?.DisableDurationErrorCodes
                ?? schemaPolicy?.DisableDurationErrorCodes
                ?? _rootConfiguration?.SchemaConfiguration?.DisableDurationErrorCodes
                ?? new DisableDurationErrorCodeConfig()
                {
                    ShouldDisable = true,
                    DisableDurationInMinutes = DefaultDisableDurationInMinutes
                };

            disableDurationCodes.ShouldDisable ??= DefaultEnableDisableDuration;
            disableDurationCodes.DisableDurationInMinutes ??= DefaultDisableDurationInMinutes;

            return disableDurationCodes;
        }

        public string[] GetSAAppIds(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // The chain ends in a non-null constant, so a string is always split; the pieces are
            // not trimmed, and a configured empty string yields one empty entry.
            var saAppids = application?.SAAppIds
                ?? schemaPolicy?.SAAppIds
                ?? _rootConfiguration?.SchemaConfiguration?.SAAppIds
                ?? DefaultSAAppIDs;

            return saAppids?.Split(",");
        }

        /// <summary>
        /// Reads no configuration and skips GetConfigurations, so a null applicationId returns
        /// false here instead of throwing; it decides the fallback in GetHttpPollyRetryPolicy and
        /// OnDemandRouteEnabled.
        /// </summary>
        public bool SAOndemandUploadRequested(int schemaId, string applicationId)
        {
            if (DefaultOndemandRouteSchemaIDs.Contains(schemaId)
                && DefaultOndemandRouteAppIDs.Contains(applicationId?.ToLower()))
            {
                return true;
            }

            return false;
        }

        public int GetMaxTokenExpDurInMin()
        {
            // Reloads the root configuration itself, but only the root-level value is read;
            // per-schema and per-app settings play no part.
            _rootConfiguration = CachePolicy.Instance.GetCachedTransmissionConfigurationRoot() ?? TransmissionConfigCacheHelper.localTransmissionConfigCache?.TransmissionConfiguration;

            // Use from main policy configuration - as-is.
            return _rootConfiguration?.SchemaConfiguration?.MaxTokenExpDurInMin
                ?? MaxTokenExpDurInMin;
        }

        public int GetMaxEventSizeInBytes(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            return application?.MaxEventSizeInBytes
                ?? schemaPolicy?.MaxEventSizeInBytes
                ?? _rootConfiguration?.SchemaConfiguration?.MaxEventSizeInBytes
                ?? DefaultMaxEventSizeInBytes;
        }

        public bool IsLargePayloadCompressionEnabled(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // Any value other than 1, such as 0 or 3, counts as disabled, as does the default of
            // 2.
            var isCompressEnabled = application?.IsCompressEnabled
                ?? schemaPolicy?.IsCompressEnabled
                ?? _rootConfiguration?.SchemaConfiguration?.IsCompressEnabled
                ?? DefaultLPCompressDisabled;

            return (isCompressEnabled == LPCompressEnabledValue);
        }

        public HttpPollyRetryPolicy GetHttpPollyRetryPolicy(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // Built up front but returned only when no level configures a policy; a configured
            // policy is returned as it stands, with no defaults filled into its fields.
            var httpPollyRetryPolicy = new HttpPollyRetryPolicy()
            {
                HttpRetryCount = DefaultHttpRetryCount,
                HttpRetryExpValue = DefaultHttpRetryExpValue,
                HttpRetryEnabled = DefaultHttpRetryEnabled
            };

            var pollyRetryPolicy = application?.HTTPPollyRetryPolicy
                ?? schemaPolicy?.HTTPPollyRetryPolicy
                ?? _rootConfiguration?.SchemaConfiguration?.HTTPPollyRetryPolicy;

            if (pollyRetryPolicy == null)
            {
                // With nothing configured, a schema and app pair from the fixed on-demand lists
                // gets one retry enabled; any other pair gets retries disabled with a count of 0.
                if (SAOndemandUploadRequested(schemaId, applicationId))
                {
                    httpPollyRetryPolicy.HttpRetryEnabled = true;
                    httpPollyRetryPolicy.HttpRetryCount = 1;
                    httpPollyRetryPolicy.HttpRetryExpValue = 1;
                }

                return httpPollyRetryPolicy;
            }

            return pollyRetryPolicy;
        }
        /// <summary>
        /// Unlike the other getters, this one merges values from every level instead of stopping at
        /// the first hit: application, schema policy, root, then the fixed SA headers.
        /// </summary>
        public List<string> GetAppMetadataHeaders(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            List<string> headers = new List<string>();

            if (!string.IsNullOrWhiteSpace(application?.AppMetadataHeaders))
            {
                // Entries are trimmed but blank entries are kept, so "A,,B" adds an empty string
                // that Distinct later keeps once.
                headers.AddRange(application.AppMetadataHeaders.Split(",").Select(h => h.Trim()));
            }

            if (!string.IsNullOrWhiteSpace(schemaPolicy?.AppMetadataHeaders))
            {
                headers.AddRange(schemaPolicy.AppMetadataHeaders.Split(",").Select(h => h.Trim()));
            }

            if (!string.IsNullOrWhiteSpace(_rootConfiguration?.SchemaConfiguration?.AppMetadataHeaders))
            {
                headers.AddRange(_rootConfiguration.SchemaConfiguration.AppMetadataHeaders.Split(",").Select(h => h.Trim()));
            }

            if (DefaultSASchemaIDs.Contains(schemaId))
            {
                headers.AddRange(DefaultSAIntakeHeaders);
            }

            // Case-insensitive Distinct keeps the first spelling in level order, so application
            // "A, b" and schema "B,c" give ["A","b","c"].
            return headers.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }


        public bool OnDemandRouteEnabled(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // Unlike most chains here, this one has no constant at the end, so null means nothing
            // was configured at any level.
            var ondemandrouteEnabled = application?.OnDemandRouteEnabled
                ?? schemaPolicy?.OnDemandRouteEnabled
                ?? _rootConfiguration?.SchemaConfiguration?.OnDemandRouteEnabled;

            if (ondemandrouteEnabled == null)
            {
                // Only then do the fixed on-demand lists decide; an explicit false at any level
                // overrides them.
                if (SAOndemandUploadRequested(schemaId, applicationId))
                {
                    return true;
                }

                return false;
            }

            return ondemandrouteEnabled.Value;
        }

        public int GetRandomizedRetryDurationInMinutes(int schemaId, string applicationId, int priority, int retryCount)
        {
            // Any exception, including the ArgumentException for an empty applicationId, is logged
            // and leads to the default delay at the end instead of propagating.
            try
            {
                var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

                // Reads the configured attempt count, which is used only if the configured bounds
                // pass the check below.
                int maxRetryAttempt = GetMaxRetryAttempts(schemaId, applicationId, priority);

                // The chain ends in a constant, so minDuration and maxDuration are never null; the
                // null checks below always pass, and the positivity and ordering checks do the
                // filtering.
                int? minDuration = application?.RetryControllerPolicy?.InitialDelayMinutes
                        ?? schemaPolicy?.RetryControllerPolicy?.InitialDelayMinutes
                        ?? _rootConfiguration?.SchemaConfiguration?.RetryControllerPolicy?.InitialDelayMinutes
                        ?? DefMinRetryDurInMin;

                int? maxDuration = application?.RetryControllerPolicy?.MaxDelayMinutes
                        ?? schemaPolicy?.RetryControllerPolicy?.MaxDelayMinutes
                        ?? _rootConfiguration?.SchemaConfiguration?.RetryControllerPolicy?.MaxDelayMinutes
                        ?? DefMaxRetryDurInMin;

                // Bounds must both be positive with min strictly below max; configured 30 and 20,
                // or equal values, fail and fall through to the defaults.
                if (minDuration != null
                    && maxDuration != null
                    && maxDuration.Value > 0
                    && minDuration > 0
                    && minDuration.Value < maxDuration.Value)
                {
                    return TransmissioUploadLimitHelper.GetRetryDelay(minDuration.Value, maxDuration.Value, maxRetryAttempt, retryCount);
                }
            }
            catch (Exception ex)
            {
                SDKLogger.Error("Failed to get random retry duration ", ex, LoggerComponentName.TXSDK);
            }
            // Reached on failed checks or exceptions, and uses the constant attempt count of 12,
            // not the configured one, alongside the default 20 to 120 minute bounds.
            return TransmissioUploadLimitHelper.GetRetryDelay(DefMinRetryDurInMin, DefMaxRetryDurInMin, DefaultMaxRetryAttempts, retryCount);
        }

        public int GetMaxRetryAttempts(int schemaId, string applicationId, int priority)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // The priority parameter is not used; the value depends only on schema and
            // application.
            return application?.RetryControllerPolicy?.MaxAttempts
                ?? schemaPolicy?.RetryControllerPolicy?.MaxAttempts
                ?? _rootConfiguration?.SchemaConfiguration?.RetryControllerPolicy?.MaxAttempts
                ?? DefaultMaxRetryAttempts;
        }

        public int GetUploadTypeID(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // The root-level upload type is left out of this first step so that the large-payload
            // rule below takes precedence over it.
            int? uploadRequestType = application?.UploadTypeID ?? schemaPolicy?.UploadTypeID;

            // For schema 1012 with no app or schema upload type and a root value of 1, this
            // returns 2; with an app value of 1 it returns 1.
            if (!uploadRequestType.HasValue && LargePayloadEnabledSchemaIds.Contains(schemaId))
            {
                return UploadTypeIdForLargePayload;
            }

            return uploadRequestType
                ?? _rootConfiguration?.SchemaConfiguration?.UploadTypeID
                ?? DefaultUploadTypeID;
        }

        public BlobIntakePayloadPolicy GetBlobIntakePayloadPolicy(int schemaId, string applicationId)
        {
            var (application, schemaPolicy) = GetConfigurations(schemaId, applicationId);

            // Each of the three fields runs its own fallback chain, so different levels can supply
            // different fields of the result.
            var blobIntakePayloadPolicy = new BlobIntakePayloadPolicy();

            blobIntakePayloadPolicy.MaxFileSizeInBytes = application?.BlobIntakePayloadPolicy?.MaxFileSizeInBytes
                            ?? schemaPolicy?.BlobIntakePayloadPolicy?.MaxFileSizeInBytes
                            ?? _rootConfiguration?.SchemaConfiguration?.BlobIntakePayloadPolicy?.MaxFileSizeInBytes
                            ?? DefaultBlobMaxFileSizeInBytes;

            blobIntakePayloadPolicy.SupportedFileTypes = application?.BlobIntakePayloadPolicy?.SupportedFileTypes
                            ?? schemaPolicy?.BlobIntakePayloadPolicy?.SupportedFileTypes
                            ?? _rootConfiguration?.SchemaConfiguration?.BlobIntakePayloadPolicy?.SupportedFileTypes
                            ?? DefaultBlobSupportedFileTypes;

            blobIntakePayloadPolicy.MaxFileCountPerBatch = application?.BlobIntakePayloadPolicy?.MaxFileCountPerBatch
                            ?? schemaPolicy?.BlobIntakePayloadPolicy?.MaxFileCountPerBatch
                            ?? _rootConfiguration?.SchemaConfiguration?.BlobIntakePayloadPolicy?.MaxFileCountPerBatch
                            ?? DefaultMaxFileCountPerBatch;

            return blobIntakePayloadPolicy;
        }

        /// <summary>
        /// Shared by most getters: it checks the application ID, reloads the root configuration
        /// from the cache policy or else the local cache, then finds the schema policy and the
        /// application within it.
        /// </summary>
        private (ApplicationConfigurations application, SchemaConfigurationPolicy schemaPolicy) GetConfigurations(int schemaId, string applicationId)
        {
            // Checked before any lookup, so every getter that calls this throws for a null or
            // empty ID.
            if (string.IsNullOrEmpty(applicationId))
            {
                throw new ArgumentException("ApplicationId cannot be null or empty.", nameof(applicationId));
            }

            _rootConfiguration = CachePolicy.Instance.GetCachedTransmissionConfigurationRoot() ?? TransmissionConfigCacheHelper.localTransmissionConfigCache?.TransmissionConfiguration;

            // The first policy with a matching SchemaId wins if there are duplicates; with no root
            // configuration or no match, both tuple items are null.
            var schemaPolicy = _rootConfiguration?.SchemaConfiguration?
                .SchemaConfigurationPolicies?
                .FirstOrDefault(s => s.SchemaId == schemaId);

            // Applications are searched only inside the matched schema policy and compared
            // case-insensitively, so an app entry under a different schema is never found.
            var application = schemaPolicy?.Apps?
                .FirstOrDefault(a => a.ApplicationId.Equals(applicationId, StringComparison.OrdinalIgnoreCase));

            return (application, schemaPolicy);
        }
    }
}
