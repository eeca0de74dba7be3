-- Schema of the four tables that MV_V1 reads and writes, and a small seed: the demo machine
-- MV_Demo (2 x 3, no elevator, no refrigerator) and MV_Demo_Elevador (2 x 3, with elevator and
-- refrigerator), both on the I/O module stand-in at 127.0.0.1, and pictures of the storage stand-in.
DROP TABLE IF EXISTS relatorio_de_vendas, mercadorias_por_produtos, mercadorias, produtos;

CREATE TABLE produtos (
    id bigserial PRIMARY KEY,
    nome text NOT NULL UNIQUE,
    local text NOT NULL,
    conexao_wifi boolean NOT NULL,
    descricao text NOT NULL,
    estado text NOT NULL,
    user_id bigint NOT NULL,
    serial_number text NOT NULL,
    empresa_id bigint NOT NULL,
    tipos_de_produtos_id bigint NOT NULL,
    locador_id bigint NOT NULL,
    created_at timestamp NOT NULL DEFAULT now(),
    updated_at timestamp NOT NULL DEFAULT now(),
    configuracoes text NOT NULL
);

CREATE TABLE mercadorias (
    id bigserial PRIMARY KEY,
    mercadoria text NOT NULL,
    foto_mercadoria text NOT NULL,
    created_at timestamp NOT NULL DEFAULT now(),
    updated_at timestamp NOT NULL DEFAULT now()
);

CREATE TABLE mercadorias_por_produtos (
    id bigserial PRIMARY KEY,
    produto_id bigint NOT NULL REFERENCES produtos (id),
    mercadoria_id bigint NOT NULL REFERENCES mercadorias (id),
    quantidade_atual_da_mercadoria integer NOT NULL,
    preco real NOT NULL,
    linha integer NOT NULL,
    coluna integer NOT NULL,
    created_at timestamp NOT NULL DEFAULT now(),
    updated_at timestamp NOT NULL DEFAULT now()
);

CREATE TABLE relatorio_de_vendas (
    id bigserial PRIMARY KEY,
    produto_id bigint NOT NULL REFERENCES produtos (id),
    mercadoria_id bigint NOT NULL REFERENCES mercadorias (id),
    quantidade integer NOT NULL,
    preco_pago real NOT NULL,
    data timestamp NOT NULL,
    valor_locador real NOT NULL,
    created_at timestamp NOT NULL DEFAULT now(),
    updated_at timestamp NOT NULL DEFAULT now()
);

INSERT INTO produtos (nome, local, conexao_wifi, descricao, estado, user_id, serial_number, empresa_id, tipos_de_produtos_id, locador_id, configuracoes) VALUES
('MV_Demo', 'Recepcao', true, 'Maquina de demonstracao', 'ativo', 1, 'MV-0001', 1, 1, 1,
 '{"altura": 2, "largura": 3, "timeoutDropItem": 3000, "ip_modbus": "127.0.0.1", "port_modbus": 5020, "indexesDigitalInput": [0], "indexesDigitalOutput": [0], "elevador": false, "refrigerador": false}'),
('MV_Demo_Elevador', 'Refeitorio', true, 'Maquina de demonstracao com elevador e refrigerador', 'ativo', 1, 'MV-0002', 1, 1, 1,
 '{"altura": 2, "largura": 3, "timeoutDropItem": 3000, "ip_modbus": "127.0.0.1", "port_modbus": 5021, "indexesDigitalInput": [0, 8], "indexesDigitalOutput": [0, 8], "elevador": true, "timeoutMovElevador": 15000, "indexEntradasElevador": 8, "indexSubir": 8, "indexDescer": 9, "refrigerador": true, "indexSaida": 10, "indexEntrada": 12, "timeoutControleRefrigerador": 3000}');

INSERT INTO mercadorias (mercadoria, foto_mercadoria) VALUES
('Agua', 'agua.png'),
('Refrigerante', 'refrigerante.png'),
('Suco', 'suco.png'),
('Chocolate', 'chocolate.png');

INSERT INTO mercadorias_por_produtos (produto_id, mercadoria_id, quantidade_atual_da_mercadoria, preco, linha, coluna) VALUES
(1, 1, 5, 3.5, 0, 0),
(1, 2, 4, 6, 0, 1),
(1, 1, 3, 3.5, 1, 0),
(1, 3, 2, 7.25, 1, 1),
(2, 2, 5, 6, 0, 0),
(2, 4, 3, 4.5, 1, 1);
