#!/usr/bin/env python3
"""Stand-in for the machine's remote I/O module (a device, which is not rebuilt here).

A plain Modbus TCP server on 127.0.0.1 that serves discrete inputs (function 2) and coils
(functions 5 and 15) to the requests of IORemoto/ModBusConn, and plays the machine's parts by
plain rules taken from each machine's config (the MVConfig JSON of produtos.configuracoes):
- motor output k (a position) going on pulses drop sensor input k on for a moment;
- with "elevador": while the subir or descer output is on, the elevator moves one floor at a time
  within 0..altura, and input indexEntradasElevador + floor is on at its floor only;
- with "refrigerador": input indexEntrada comes on after output indexSaida has been on a while,
  and goes off a while after it is switched off.
Usage: modulo_io.py CONFIG_JSON [CONFIG_JSON ...]   (one server on each config's port_modbus)
"""
import asyncio
import json
import struct
import sys
import time

PULSO_QUEDA = 0.6
PASSO_ELEVADOR = 1.5
TEMPO_ESFRIAR = 2.0
TEMPO_ESQUENTAR = 6.0


class Modulo:
    def __init__(self, config):
        self.config = config
        self.coils = [False] * 65536
        self.entradas = [False] * 65536
        self.motores = config["altura"] * config["largura"]
        self.motores_ligados = [False] * self.motores
        self.fim_pulso = [0.0] * self.motores
        self.andar = 0
        self.tempo_movendo = 0.0
        self.tempo_refrigerador = 0.0
        self.temperatura_ok = False

    def saida(self, indice):
        return self.config["indexesDigitalOutput"][indice // 8] + indice % 8

    def entrada(self, indice):
        return self.config["indexesDigitalInput"][indice // 8] + indice % 8

    def simular(self, agora, dt):
        c = self.config
        for k in range(self.motores):
            ligado = self.coils[self.saida(k)]
            if ligado and not self.motores_ligados[k]:
                self.fim_pulso[k] = agora + PULSO_QUEDA
            self.motores_ligados[k] = ligado
            self.entradas[self.entrada(k)] = agora < self.fim_pulso[k]
        if c.get("elevador"):
            subir = self.coils[self.saida(c["indexSubir"])] and self.andar < c["altura"]
            descer = self.coils[self.saida(c["indexDescer"])] and self.andar > 0
            if subir != descer:
                self.tempo_movendo += dt
                if self.tempo_movendo >= PASSO_ELEVADOR:
                    self.andar += 1 if subir else -1
                    self.tempo_movendo = 0.0
            else:
                self.tempo_movendo = 0.0
            for andar in range(c["altura"] + 2):
                self.entradas[self.entrada(c["indexEntradasElevador"] + andar)] = andar == self.andar
        if c.get("refrigerador"):
            ligado = self.coils[self.saida(c["indexSaida"])]
            if ligado != self.temperatura_ok:
                self.tempo_refrigerador += dt
                if self.tempo_refrigerador >= (TEMPO_ESFRIAR if ligado else TEMPO_ESQUENTAR):
                    self.temperatura_ok = ligado
                    self.tempo_refrigerador = 0.0
            else:
                self.tempo_refrigerador = 0.0
            self.entradas[self.entrada(c["indexEntrada"])] = self.temperatura_ok

    def responder(self, pdu):
        funcao = pdu[0]
        try:
            if funcao == 2:
                inicio, quantidade = struct.unpack(">HH", pdu[1:5])
                if not 1 <= quantidade <= 2000 or inicio + quantidade > 65536:
                    return bytes([funcao | 0x80, 3])
                dados = bytearray((quantidade + 7) // 8)
                for i in range(quantidade):
                    if self.entradas[inicio + i]:
                        dados[i // 8] |= 1 << (i % 8)
                return bytes([funcao, len(dados)]) + bytes(dados)
            if funcao == 5:
                endereco, valor = struct.unpack(">HH", pdu[1:5])
                if valor not in (0xFF00, 0x0000):
                    return bytes([funcao | 0x80, 3])
                self.coils[endereco] = valor == 0xFF00
                return pdu[:5]
            if funcao == 15:
                inicio, quantidade, n_bytes = struct.unpack(">HHB", pdu[1:6])
                if not 1 <= quantidade <= 1968 or inicio + quantidade > 65536 or n_bytes != (quantidade + 7) // 8:
                    return bytes([funcao | 0x80, 3])
                for i in range(quantidade):
                    self.coils[inicio + i] = bool(pdu[6 + i // 8] & (1 << (i % 8)))
                return pdu[:5]
        except (struct.error, IndexError):
            return bytes([funcao | 0x80, 3])
        return bytes([funcao | 0x80, 1])


async def atender(modulo, leitor, escritor):
    try:
        while True:
            cabecalho = await leitor.readexactly(7)
            transacao, protocolo, tamanho, unidade = struct.unpack(">HHHB", cabecalho)
            if tamanho < 2:
                break
            pdu = await leitor.readexactly(tamanho - 1)
            resposta = modulo.responder(pdu)
            escritor.write(struct.pack(">HHHB", transacao, protocolo, len(resposta) + 1, unidade) + resposta)
            await escritor.drain()
    except (asyncio.IncompleteReadError, ConnectionError):
        pass
    finally:
        escritor.close()


async def simular(modulos):
    anterior = time.monotonic()
    while True:
        await asyncio.sleep(0.05)
        agora = time.monotonic()
        for modulo in modulos:
            modulo.simular(agora, agora - anterior)
        anterior = agora


async def principal(configs):
    modulos = [Modulo(json.loads(c)) for c in configs]
    servidores = []
    for modulo in modulos:
        servidores.append(await asyncio.start_server(
            lambda l, e, m=modulo: atender(m, l, e), "127.0.0.1", modulo.config["port_modbus"]))
        print("modulo de I/O em 127.0.0.1:%d" % modulo.config["port_modbus"], flush=True)
    await simular(modulos)


if __name__ == "__main__":
    asyncio.run(principal(sys.argv[1:]))
