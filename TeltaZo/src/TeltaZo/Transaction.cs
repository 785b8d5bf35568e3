/*
 * Coordinates nested transaction scopes on one DbConnection through a static registry guarded by a
 * lock. The first Transaction created for a connection registers itself as owner, and later ones
 * made while that entry exists just point to it. Commit only sets a flag, and the work happens in
 * Dispose: any scope disposed without committing marks the owner. The owner's own Dispose removes
 * the registry entry and commits the underlying DbTransaction only if the owner committed and no
 * scope marked it. GetTransaction returns the owner's DbTransaction for a connection, or null.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace TeltaZo
{
    public class Transaction : IDisposable
    {
        DbConnection connection;
        bool commit;
        bool alreadyExist;
        /// <summary>
        /// True only on the instance that registered itself; only that instance clears the registry
        /// entry and finishes the DbTransaction.
        /// </summary>
        bool alreadyLocked;
        bool disposeGlobal;
        Transaction transaction;
        DbTransaction dbTransaction;

        public Transaction(DbConnection connection, bool useGlobalLock = false)
        {
            this.connection = connection;
            this.commit = false;

            lock (staticTransactions)
            {
                if (!staticTransactions.ContainsKey(connection))
                {
                    this.alreadyLocked = true;
                    staticTransactions[connection] = this;
                    this.transaction = this;
                }
                else
                    this.transaction = staticTransactions[connection];
            }
        }
        /// <summary>
        /// Keyed by the connection object; an entry lives from the owner's construction to its
        /// Dispose, so nested scopes must be disposed before the owner for their state to count.
        /// </summary>
        static Dictionary<DbConnection, Transaction> staticTransactions = new Dictionary<DbConnection, Transaction>();

        public void Dispose()
        {
            // A nested scope that disposes without calling Commit sets the owner's alreadyExist
            // flag. A committing scope leaves it unchanged.
            this.transaction.alreadyExist = this.transaction.alreadyExist || !this.commit;

            if (this.alreadyLocked)
            {
                lock (staticTransactions)
                {
                    // Errors from commit or dispose are rethrown after the registry entry is
                    // removed and the field reset.
                    try
                    {
                        staticTransactions.Remove(this.connection);

                        if (this.dbTransaction != null)
                        {
                            if (this.commit && !this.alreadyExist)
                                this.dbTransaction.Commit();
                            this.dbTransaction.Dispose();
                        }
                    }
                    catch
                    {
                        this.dbTransaction = null;
                        throw;
                    }
                    this.dbTransaction = null;
                }
            }
            if (this.disposeGlobal)
                this.disposeGlobal = false;
        }

        public static DbTransaction GetTransaction(DbConnection connection)
        {
            lock (staticTransactions)
            {
                Transaction transaction = ReflectUti.GetOrDefault(staticTransactions, connection, null);
                if (transaction == null)
                    return null;
                return transaction.dbTransaction;
            }
        }

        public void Commit()
        {
            this.commit = true;
        }
    }
}
