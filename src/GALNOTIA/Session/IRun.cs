/*
 * Declares a run that is identified by a Guid and advanced through repeated Update calls.
 */
using System;

namespace GALNOTIA.Session
{
    public interface IRun
    {
        Guid Id { get; }
        void Update();
    }
}
