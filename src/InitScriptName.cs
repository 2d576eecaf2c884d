// WMain imports this namespace; nothing of it is used.
namespace InitScriptName
{
}
