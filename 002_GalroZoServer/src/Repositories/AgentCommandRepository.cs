/*
 * Stores and reads agent commands in the AgentCommands table as a simple per-agent queue.
 * CreateCommandAsync inserts a row as Pending. GetPendingCommandAsync hands an agent its oldest
 * Pending row. UpdateCommandStatusAsync and UpdateCommandResultAsync record progress and output,
 * and GetCommandAsync reads back the whole row. Each method opens its own connection from the
 * shared factory and disposes it before returning, so the repository holds no state between calls
 * apart from the factory.
 */
using GalroZo.Server.Database;
using GalroZo.Shared.Models;
using Microsoft.Data.SqlClient;

namespace GalroZo.Server.Repositories
{
    public class AgentCommandRepository
    {
        private readonly SqlConnectionFactory _connectionFactory;

        public AgentCommandRepository(SqlConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
        }

        /// <summary>
        /// This overload passes a null request payload, so the row is stored with a NULL
        /// RequestJson.
        /// </summary>
        public async Task<Guid> CreateCommandAsync(Guid agentId, string commandType)
        {
            return await CreateCommandAsync(agentId, commandType, null);
        }

        public async Task<Guid> CreateCommandAsync(
            Guid agentId,
            string commandType,
            string? requestJson)
        {
            // The id is generated here rather than by the database, so the caller gets it back
            // without a second query.
            var commandId = Guid.NewGuid();

            using var connection = _connectionFactory.CreateConnection();

            await connection.OpenAsync();

            using var command = new SqlCommand(@"
                INSERT INTO AgentCommands
                (
                    CommandId,
                    AgentId,
                    CommandType,
                    Status,
                    CreatedAtUtc,
                    RequestJson
                )
                VALUES
                (
                    @CommandId,
                    @AgentId,
                    @CommandType,
                    @Status,
                    @CreatedAtUtc,
                    @RequestJson
                )", connection);

            command.Parameters.AddWithValue("@CommandId", commandId);
            command.Parameters.AddWithValue("@AgentId", agentId);
            command.Parameters.AddWithValue("@CommandType", commandType);
            // Every new command starts as Pending, which is the only status GetPendingCommandAsync
            // selects.
            command.Parameters.AddWithValue("@Status", "Pending");
            command.Parameters.AddWithValue("@CreatedAtUtc", DateTime.UtcNow);
            // Blank or whitespace-only JSON is stored as NULL, so "  " reads back as null rather
            // than as spaces.
            command.Parameters.AddWithValue(
                "@RequestJson",
                string.IsNullOrWhiteSpace(requestJson)
                    ? DBNull.Value
                    : requestJson);

            await command.ExecuteNonQueryAsync();

            return commandId;
        }

        /// <summary>
        /// Returns null when the agent has no Pending command. Reading does not change the status,
        /// so repeated calls return the same command until UpdateCommandStatusAsync moves it out of
        /// Pending.
        /// </summary>
        public async Task<AgentCommandResponse?> GetPendingCommandAsync(
            Guid agentId,
            CancellationToken cancellationToken)
        {
            using var connection = _connectionFactory.CreateConnection();

            await connection.OpenAsync(cancellationToken);

            // TOP 1 with ORDER BY CreatedAtUtc picks the earliest created command. Commands with
            // identical timestamps have no defined order among themselves.
            using var command = new SqlCommand(@"
                SELECT TOP 1
                    CommandId,
                    CommandType,
                    Status,
                    RequestJson
                FROM AgentCommands
                WHERE AgentId = @AgentId
                AND Status = 'Pending'
                ORDER BY CreatedAtUtc", connection);

            command.Parameters.AddWithValue("@AgentId", agentId);

            using var reader = await command.ExecuteReaderAsync(cancellationToken);

            if (!await reader.ReadAsync(cancellationToken))
            {
                return null;
            }

            // The ordinals follow the SELECT list, so reordering the columns in the query requires
            // changing these indexes too.
            return new AgentCommandResponse
            {
                CommandId = reader.GetGuid(0),
                CommandType = reader.GetString(1),
                Status = reader.GetString(2),
                RequestJson = reader.IsDBNull(3)
                    ? null
                    : reader.GetString(3)
            };
        }

        /// <summary>
        /// Returns null when no row has this id. Unlike the pending lookup, it also returns AgentId
        /// and ResultJson.
        /// </summary>
        public async Task<AgentCommandDetails?> GetCommandAsync(
            Guid commandId,
            CancellationToken cancellationToken = default)
        {
            using var connection = _connectionFactory.CreateConnection();

            await connection.OpenAsync(cancellationToken);

            using var command = new SqlCommand(@"
                SELECT
                    CommandId,
                    AgentId,
                    CommandType,
                    Status,
                    RequestJson,
                    ResultJson
                FROM AgentCommands
                WHERE CommandId = @CommandId", connection);

            command.Parameters.AddWithValue("@CommandId", commandId);

            using var reader = await command.ExecuteReaderAsync(cancellationToken);

            if (!await reader.ReadAsync(cancellationToken))
            {
                return null;
            }

            return new AgentCommandDetails
            {
                CommandId = reader.GetGuid(0),
                AgentId = reader.GetGuid(1),
                CommandType = reader.GetString(2),
                Status = reader.GetString(3),
                RequestJson = reader.IsDBNull(4) ? null : reader.GetString(4),
                ResultJson = reader.IsDBNull(5) ? null : reader.GetString(5)
            };
        }

        public async Task<bool> UpdateCommandStatusAsync(
            Guid commandId,
            string status,
            CancellationToken cancellationToken)
        {
            using var connection = _connectionFactory.CreateConnection();

            await connection.OpenAsync(cancellationToken);

            // CompletedAtUtc is stamped only when the new status is Completed or Failed, and other
            // statuses keep the existing value. For example, setting Running leaves it untouched,
            // while setting Completed later records the current UTC time. Setting Completed a
            // second time overwrites that time.
            using var command = new SqlCommand(@"
                UPDATE AgentCommands
                SET
                    Status = @Status,
                    CompletedAtUtc =
                        CASE
                            WHEN @Status IN ('Completed','Failed')
                            THEN @CompletedAtUtc
                            ELSE CompletedAtUtc
                        END
                WHERE CommandId = @CommandId", connection);

            command.Parameters.AddWithValue("@CommandId", commandId);
            command.Parameters.AddWithValue("@Status", status);
            command.Parameters.AddWithValue(
                "@CompletedAtUtc",
                DateTime.UtcNow);

            // A result of zero rows means no command matched the id, which is reported to the
            // caller as false.
            int affectedRows = await command.ExecuteNonQueryAsync(
                cancellationToken);

            return affectedRows > 0;
        }

        /// <summary>
        /// Replaces ResultJson and leaves Status alone, so callers must update the status
        /// separately. A blank result clears the column to NULL.
        /// </summary>
        public async Task<bool> UpdateCommandResultAsync(
            Guid commandId,
            string? resultJson,
            CancellationToken cancellationToken)
        {
            using var connection = _connectionFactory.CreateConnection();

            await connection.OpenAsync(cancellationToken);

            using var command = new SqlCommand(@"
                UPDATE AgentCommands
                SET
                    ResultJson = @ResultJson
                WHERE CommandId = @CommandId", connection);

            command.Parameters.AddWithValue("@CommandId", commandId);
            command.Parameters.AddWithValue(
                "@ResultJson",
                string.IsNullOrWhiteSpace(resultJson)
                    ? DBNull.Value
                    : resultJson);

            int affectedRows = await command.ExecuteNonQueryAsync(
                cancellationToken);

            return affectedRows > 0;
        }
    }

    /// <summary>
    /// Full row shape returned by GetCommandAsync, including the owning agent and the result
    /// payload.
    /// </summary>
    public class AgentCommandDetails
    {
        public Guid CommandId { get; set; }

        public Guid AgentId { get; set; }

        public string CommandType { get; set; } = string.Empty;

        public string Status { get; set; } = string.Empty;

        public string? RequestJson { get; set; }

        public string? ResultJson { get; set; }
    }
}
