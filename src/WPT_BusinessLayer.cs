/*
 * Holds the node rules that reach the database: proposing the next node ID, and saving a node as
 * either an insert or an update. Each call opens and disposes its own connection through
 * DBComponents.OpenConnection. AddNode reports failure by returning false and storing a reason
 * that ErrorMessage reads. Nothing ever clears that reason, so it must be read right after a false
 * result.
 */
using System;
using Npgsql;

public class WPT_BusinessLayer
{
    private String strErrorMessage = "";

    // The reason the last AddNode returned false.
    public String ErrorMessage
    {
        get { return strErrorMessage; }
    }

    // The highest stored NodeID + 1, or 1 when there is no node.
    public Int32 GetMaxNodeID()
    {
        using (NpgsqlConnection objConnection = DBComponents.OpenConnection())
        using (NpgsqlCommand objCommand = new NpgsqlCommand("SELECT COALESCE(MAX(NodeID), 0) + 1 FROM Node", objConnection))
        {
            // COALESCE turns the NULL from an empty table into 0, so an empty Node table gives 1;
            // with IDs 5 and 9 stored, it gives 10.
            return Convert.ToInt32(objCommand.ExecuteScalar());
        }
    }

    // Inserts a new node, or with boolUpdate updates the node of that ID. Node type 1 is Deadband.
    public Boolean AddNode(Int32 intNodeID, Int32 intMode, String strNodeName, String strLocation, Boolean boolUpdate, String strBacnetID, String strStatus, String strUserID, Int32 intNodeType)
    {
        // Updating a missing ID and inserting a taken ID both affect zero rows, because ON
        // CONFLICT skips the insert instead of raising a key error. Both cases fall through to the
        // false result below.
        String strSql = boolUpdate
            ? "UPDATE Node SET Mode = @Mode, NodeName = @NodeName, Location = @Location, BacnetID = @BacnetID, Status = @Status, UserID = @UserID, IsDeadband = @IsDeadband WHERE NodeID = @NodeID"
            : "INSERT INTO Node (NodeID, Mode, NodeName, Location, BacnetID, Status, UserID, IsDeadband) VALUES (@NodeID, @Mode, @NodeName, @Location, @BacnetID, @Status, @UserID, @IsDeadband) ON CONFLICT (NodeID) DO NOTHING";
        using (NpgsqlConnection objConnection = DBComponents.OpenConnection())
        using (NpgsqlCommand objCommand = new NpgsqlCommand(strSql, objConnection))
        {
            objCommand.Parameters.AddWithValue("NodeID", intNodeID);
            objCommand.Parameters.AddWithValue("Mode", intMode);
            objCommand.Parameters.AddWithValue("NodeName", strNodeName);
            objCommand.Parameters.AddWithValue("Location", strLocation);
            objCommand.Parameters.AddWithValue("BacnetID", strBacnetID);
            objCommand.Parameters.AddWithValue("Status", strStatus);
            objCommand.Parameters.AddWithValue("UserID", strUserID);
            objCommand.Parameters.AddWithValue("IsDeadband", intNodeType == 1);
            if (objCommand.ExecuteNonQuery() == 1) return true;
        }
        strErrorMessage = boolUpdate ? "Node ID does not exist." : "Node ID already exists.";
        return false;
    }
}
