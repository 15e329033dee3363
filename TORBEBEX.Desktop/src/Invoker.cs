/*
 * Parameterless void delegate used to queue lambdas on a Dispatcher.
 */
namespace TORBEBEX.Desktop
{
    internal delegate void Invoker();
}
