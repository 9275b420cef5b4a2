// Stand-in for the server maker's client package (MySql.Data.MySqlClient), which is not used here:
// only the members that the configuration calls, each handing on to the MySqlConnector package, so
// that a failed connection or statement arrives as this MySqlException.
using System;

namespace MySql.Data.MySqlClient
{
    public class MySqlException : Exception
    {
        /// <summary>
        /// Only the message and the inner exception are carried over. MySql.Data's own exception
        /// also offers the server's error number, which this class lacks.
        /// </summary>
        internal MySqlException(Exception inner)
            : base(inner.Message, inner)
        {
        }

        internal static void Wrap(Action action)
        {
            try
            {
                action();
            }
            catch (MySqlConnector.MySqlException e)
            {
                throw new MySqlException(e);
            }
        }
    }

    public class MySqlConnectionStringBuilder
    {
        private readonly MySqlConnector.MySqlConnectionStringBuilder inner;

        public MySqlConnectionStringBuilder(string connectionString)
        {
            this.inner = new MySqlConnector.MySqlConnectionStringBuilder(connectionString);
        }

        public string Password
        {
            get { return this.inner.Password; }
            set { this.inner.Password = value; }
        }

        public string ConnectionString
        {
            get { return this.inner.ConnectionString; }
        }
    }

    public class MySqlConnection
    {
        internal readonly MySqlConnector.MySqlConnection Inner;

        public MySqlConnection(string connectionString)
        {
            this.Inner = new MySqlConnector.MySqlConnection(connectionString);
        }

        public void Open()
        {
            MySqlException.Wrap(this.Inner.Open);
        }

        public void Close()
        {
            this.Inner.Close();
        }
    }

    public class MySqlCommand
    {
        private readonly MySqlConnector.MySqlCommand inner = new MySqlConnector.MySqlCommand();
        private MySqlConnection connection;

        public MySqlConnection Connection
        {
            get { return this.connection; }
            set
            {
                this.connection = value;
                this.inner.Connection = value.Inner;
            }
        }

        public string CommandText
        {
            get { return this.inner.CommandText; }
            set { this.inner.CommandText = value; }
        }

        /// <summary>
        /// This hands out MySqlConnector's collection, unlike MySql.Data, whose command has its own
        /// parameter collection type.
        /// </summary>
        public MySqlConnector.MySqlParameterCollection Parameters
        {
            get { return this.inner.Parameters; }
        }

        public int ExecuteNonQuery()
        {
            int rows = 0;
            MySqlException.Wrap(() => rows = this.inner.ExecuteNonQuery());
            return rows;
        }
    }
}
