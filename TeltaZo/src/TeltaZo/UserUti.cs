/*
 * Holds a delegate supplied by the caller that produces the current user, and reads the id and
 * name through it. The delegate is invoked afresh on every property access, and user is null until
 * SetUser has been called.
 */
namespace TeltaZo
{
    using System;

    public
    static class UserUti
    {
        public class User
        {
            public int id;
            public string name;
        }

        public
        static
        void SetUser( Func<User> User )
        {
            m_User = User;
        }

        internal static Func<User> m_User;

        public
        static
        int idUser
        {
            get
            {
                try
                {
                    // Returns Defs.Null when no user is available, and also through the catch when
                    // the delegate throws; userName has no such catch.
                    return user?.id ?? (int) Defs.Null;
                }
                catch(Exception)
                {
                    return (int) Defs.Null;
                }
            }
        }

        public
        static
        string userName
        {
            get
            {
                return user?.name;
            }
        }

        public
        static
        User user
        {
            get
            {
                return m_User?.Invoke();
            }
        }
    }
}
