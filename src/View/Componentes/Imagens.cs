using System;
using System.Drawing;
using System.IO;
using System.Net;

namespace MV_V1.View.Componentes
{
    public class Imagens
    {
        /// <summary>
        /// Baixa a imagem do link. Sem link, com link quebrado ou sem rede devolve null: a tela abre sem a imagem
        /// </summary>
        public static Image baixar(string link)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // O stream fica aberto: o GDI+ precisa dele enquanto a imagem estiver em uso
                    return Image.FromStream(new MemoryStream(client.DownloadData(link ?? "")));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
