// Stand-in for the ProBuilder 2 mesh tools: MeshHelper imports this namespace and uses nothing from it.
namespace ProBuilder2.MeshOperations
{
}
