using System;
using System.Collections.Generic;

namespace MV_V1.Model
{
    public class Pedido
    {
        /// <summary>
        /// Id do item pedido
        /// </summary>
        public long id_mercadoria;

        /// <summary>
        /// Nome do item
        /// </summary>
        public string nomeItem;

        /// <summary>
        /// url da imagem do item
        /// </summary>
        public string linkImagem;

        /// <summary>
        /// Quantidade a dispensar
        /// </summary>
        public int quantidade;

        /// <summary>
        /// Preco unitario do item
        /// </summary>
        public float preco;

        /// <summary>
        /// Construtor com preco
        /// </summary>
        public Pedido(long id_mercadoria, string nomeItem, string linkImagem, int quantidade, float preco)
        {
            this.id_mercadoria = id_mercadoria;
            this.nomeItem = nomeItem;
            this.linkImagem = linkImagem;
            this.quantidade = quantidade;
            this.preco = preco;

        }


        /// <summary>
        /// Construtor sem preco
        /// </summary>
        public Pedido(long id_mercadoria, string nomeItem, string linkImagem, int quantidade)
        {
            this.id_mercadoria = id_mercadoria;
            this.nomeItem = nomeItem;
            this.linkImagem = linkImagem;
            this.quantidade = quantidade;
            this.preco = 0;
        }


        /// <summary>
        /// Calcula o preco total do pedido
        /// </summary>
        public float PrecoPedido()
        {
            if (preco == 0) {
                throw new Exception("Preco nao cadastrado no pedido");
            }
            return preco * quantidade;
        }

        /// <summary>
        /// Calcula o preco total dos pedidos
        /// </summary>
        public float PrecoPedido(List<Pedido> pedidos) {
            float preco = 0;
            for (int i = 0; i < pedidos.Count; i++) {
                preco += pedidos[i].PrecoPedido();
            }
            return preco;
        }
    }
}
