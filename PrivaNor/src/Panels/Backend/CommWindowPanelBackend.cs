/*
 * Declares an empty class that holds no fields, methods or state.
 */
using PrivaNor.ApiAdditions;
using PrivaNor.Utility;
using ZSDK_API.Comm;

namespace PrivaNor.Panels.Backend
{
    public class CommWindowPanelBackend
    {
    }
}
