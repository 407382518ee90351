/*
 * Gives each data-access call its own open PostgreSQL connection, built from the "WPT" connection
 * string, and deletes a node row by ID. The connection and the command are disposed before the
 * delete returns.
 */
using System;
using System.Configuration;
using Npgsql;

public class DBComponents
{
    // Opens a connection on the web.config connection string; the caller disposes it.
    public static NpgsqlConnection OpenConnection()
    {
        NpgsqlConnection objConnection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["WPT"].ConnectionString);
        objConnection.Open();
        return objConnection;
    }

    public Boolean DeleteNode(Int32 intNodeID)
    {
        using (NpgsqlConnection objConnection = OpenConnection())
        using (NpgsqlCommand objCommand = new NpgsqlCommand("DELETE FROM Node WHERE NodeID = @NodeID", objConnection))
        {
            objCommand.Parameters.AddWithValue("NodeID", intNodeID);
            // Returns true when at least one row matched; an absent ID gives false rather than an
            // error.
            return objCommand.ExecuteNonQuery() > 0;
        }
    }
}
