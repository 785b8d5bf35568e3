namespace BelleLio
{
    class NodeService : TeltaZo.SerializableChildDef
    {
        // конструктор нужен, так как шаблоны не производят ее вызов вообще
        public NodeService()
        {
        }
    }
}
